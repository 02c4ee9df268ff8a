namespace Veldatix.Base.Shared.Model.Constants
{
    /// <summary>The error codes the backend reports as #APP#CODE# for the app to handle.</summary>
    public static class ErrorCodes
    {
        /// <summary>
        /// Each value equals its name, and that string is the code the backend sends.
        /// </summary>
        public const string InvalidDataChunksFileSize = "InvalidDataChunksFileSize";
        public const string NoDataChunks = "NoDataChunks";
    }
}
