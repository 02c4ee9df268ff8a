/*
 * Carries one upload's progress for a file. PercentComplete is a fraction, not a percentage: 50 of
 * 200 gives 0.25, and a TotalData of zero gives NaN or infinity.
 */
namespace Veldatix.Base.App.Interface.Communicators
{
    public class UploadDataProgress
    {
        public UploadDataProgress(string fileName, int dataSent, int totalData)
        {
            Filename = fileName;
            DataSent = dataSent;
            TotalData = totalData;
        }

        public int TotalData { get; }

        public int DataSent { get; }

        public float PercentComplete => (float)DataSent / TotalData;

        public string Filename { get; }

        public bool IsFinished => DataSent == TotalData;
    }
}
