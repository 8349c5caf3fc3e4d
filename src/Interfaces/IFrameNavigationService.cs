/*
 * Pages are registered under keys by Configure, then opened by NavigateTo.
 */
using System;

namespace AudioSeparation.Desktop.Interfaces
{
    public interface IFrameNavigationService
    {
        void Configure(string key, Uri pageUri);

        void NavigateTo(string pageKey);
    }
}
