/*
 * InvalidOperationException subtype for absent records; FromType<T> builds the message from the
 * type's short name, e.g. "Record of type Customer was not found".
 */
using System;

namespace Veldatix.Base.App.Service.Exceptions
{
    public class RecordNotFoundException : InvalidOperationException
    {
        public RecordNotFoundException()
        {
        }
        

        public RecordNotFoundException(string msg) : base(msg)
        {
        }

        public static RecordNotFoundException FromType<T>()
        {
            return new RecordNotFoundException("Record of type " + typeof(T).Name + " was not found");
        }
    }
}
