/*
 * Declares opening a file from its name and bytes, reporting success asynchronously as a bool.
 */
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace Veldatix.Base.App.Interface.Services
{
    public interface IFileOpenService
    {
        Task<bool> OpenFile(string fileName, byte[] bytes);
    }
}
