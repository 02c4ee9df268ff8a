/*
 * Converts a sequence of Xamarin.Forms Point values to bytes and back. Encoding serializes the
 * points to JSON with DataContractJsonSerializer, turns that JSON into Base64 text, and returns
 * the UTF-8 bytes of the text. Decoding reverses each step. It returns an empty array instead of
 * throwing when the text is empty, is not valid Base64, or does not deserialize as points.
 */
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Text;
using Xamarin.Forms;

namespace Veldatix.Base.App.Service.Other
{
    public static class PointRangeExtensions
    {
        public static byte[] ToBase64Bytes(this IEnumerable<Point> points)
        {
            byte[] json;
            var serializer = new DataContractJsonSerializer(typeof(IEnumerable<Point>));

            using (var stream = new MemoryStream())
            {
                serializer.WriteObject(stream, points);
                json = stream.ToArray();
            }

            var stringValue = System.Convert.ToBase64String(json);
            // Base64 text is ASCII, so the result has one byte per Base64 character: 4 bytes for
            // every 3 JSON bytes, rounded up.
            return Encoding.UTF8.GetBytes(stringValue);
        }

        public static IEnumerable<Point> FromBase64BytesToPoints(this byte[] pointBytes)
        {
            IEnumerable<Point> output = new Point[0];

            // pointBytes must not be null, because Encoding.GetString throws on null.
            var inputString = Encoding.UTF8.GetString(pointBytes, 0, pointBytes.Length);

            if (string.IsNullOrEmpty(inputString))
            {
                return output;
            }

            var serializer = new DataContractJsonSerializer(typeof(IEnumerable<Point>));

            byte[] bytes;
            try
            {
                bytes = System.Convert.FromBase64String(inputString);
            }
            catch (System.FormatException)
            {
                // Input that is not valid Base64 returns the empty array.
                return output;
            }

            using (var stream = new MemoryStream(bytes))
            {
                try
                {
                    output = (IEnumerable<Point>)serializer.ReadObject(stream);
                }
                catch (SerializationException)
                {
                }
            }

            return output;
        }
    }
}
