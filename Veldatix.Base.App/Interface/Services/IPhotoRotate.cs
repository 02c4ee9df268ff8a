using System.Threading.Tasks;

namespace Veldatix.Base.App.Interface.Services
{
    public interface IPhotoRotate
    {
        Task Rotate(string path);

        /// <summary>
        /// The default <see cref="IPhotoRotate"/> implementation does nothing.
        /// Platform implementations should override this behavior.
        /// </summary>
        public class DefaultPhotoRotate : IPhotoRotate
        {
            /// <summary>
            /// Completes synchronously and leaves the file untouched, so callers can always await
            /// it.
            /// </summary>
            public Task Rotate(string path) => Task.CompletedTask;
        }
    }
}
