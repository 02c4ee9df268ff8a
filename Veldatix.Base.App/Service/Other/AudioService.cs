/*
 * Plays a bundled asset sound: it opens the asset's file descriptor, hands its offset and length
 * to a new MediaPlayer, prepares it, starts playback once prepared and releases the player on
 * completion.
 */
using Android.App;
using Android.Media;
using Veldatix.Base.App.Interface.Services;

namespace Veldatix.Base.App.Service.Other;

public class AudioService : IAudioService
{
    public void Play(string filename)
    {
        using var assetFd = Application.Context.Assets.OpenFd(filename);

        var player = new MediaPlayer();
        // Each call creates its own player and the service keeps no reference to it. The event
        // handlers start and release each player.
        player.Prepared += (sender, args) =>
        {
            var mp = sender as MediaPlayer;
            mp.Start();
        };
        player.Completion += (sender, args) =>
        {
            var mp = sender as MediaPlayer;
            mp.Release();
        };
        player.SetDataSource(assetFd.FileDescriptor, assetFd.StartOffset, assetFd.Length);
        player.Prepare();
    }
}
