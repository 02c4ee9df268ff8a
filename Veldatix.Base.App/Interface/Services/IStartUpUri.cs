/*
 * Declares a single setter that takes a Uri and returns nothing.
 */
using System;

namespace Veldatix.Base.App.Interface.Services
{
    public interface IStartUpUri
    {
        void SetUri(Uri uri);
    }
}
