/*
 * Manages data repositories: extracting data, downloading JSON and converting it to binary,
 * initialising from resources or with a ready callback, listing slugs, clearing, and reporting
 * readiness.
 */
using System;
using System.Collections.Generic;
using UniRx;


namespace Galdelio.Assets.Code.Priderel.Data
{
    public interface IRepositoryManager
    {
        void Extract();
        void DownloadAndConvertToBinary();
        void DownloadJson();
        void ConvertJsonToBinary();
        void Initialise();
        void Initialise(Action whenReady);
        void InitialiseForResources(Action whenReady, Dictionary<string, System.IO.BinaryReader> loadedResourceRequests);
        List<string> ReturnRespositorySlugs();
        void Clear();
        /// <summary>
        /// Written as UniRx.IObservable so it cannot be confused with System's IObservable, since
        /// both namespaces are imported here.
        /// </summary>
        UniRx.IObservable<object> WhenReady { get; }
        bool Ready { get; }
    }
}
