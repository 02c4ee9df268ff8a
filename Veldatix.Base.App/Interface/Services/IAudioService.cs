namespace Veldatix.Base.App.Interface.Services
{
    /// <summary>
    /// Play has no return value, so it gives no signal of whether playback started.
    /// </summary>
    public interface IAudioService
    {
        /// <summary>
        /// Depending on the platform the filename extension might be required, most noticeably on iOS you need to add the .mp3 extension
        /// </summary>
        /// <param name="filename"></param>
        void Play(string filename);
    }
}
