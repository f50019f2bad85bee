/*
 * Orchestrates the content pipeline for nine entity kinds, each known by a slug that is both the
 * file stem and the key in resource reader maps. Content reaches the data directory either through
 * Extract copying packaged binaries, or through DownloadJson followed by ConvertJsonToBinary.
 * Initialise then reads each kind through the deserialization service, while
 * InitialiseForResources reads from readers the caller supplies. Both end in Link, which
 * cross-wires the repositories and raises the ready flag behind Ready and WhenReady; Clear lowers
 * it again. Failures are logged per file or per kind rather than thrown, so one bad file or kind
 * does not stop the rest.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using Galdelio.Assets.Code.Galdelio.Game.Config;
using Galdelio.Assets.Code.Galdelio.Utilities.Logging;
using Galdelio.Assets.Code.Galdelio.Utilities.Serialization;
using Priderel.Core;
using Priderel.Core.DataInterfaces;
using Priderel.Data;
using UniRx;

namespace Galdelio.Assets.Code.Priderel.Data
{
    /// <summary>
    /// Fills the story repositories from the content, one slug per kind of entity: JSON is fetched
    /// from DataRootDirectoryUrl into DataDirectory and converted to binary, and the binary files
    /// (or readers on packaged resources) are read into the repositories, which are then linked.
    /// </summary>
    public class RepositoryManager : IRepositoryManager
    {
        private const string QUALITIES = "qualities";
        private const string AREAS = "areas";
        private const string EVENTS = "events";
        private const string EXCHANGES = "exchanges";
        private const string PERSONAE = "personae";
        private const string SETTINGS = "settings";
        private const string DOMICILES = "domiciles";
        private const string PROSPECTS = "prospects";
        private const string BARGAINS = "bargains";

        private readonly IDeserializationService _deserializer;
        private readonly IJsonSerializer _jsonSerializer;
        private readonly IJsonToBinaryConverter _converter;
        private readonly IConfiguration _configuration;
        private readonly ILogger _logger;
        private readonly IQualityRepository _qualities;
        private readonly IEventRepository _events;
        private readonly IAreaRepository _areas;
        private readonly ISettingRepository _settings;
        private readonly IPersonaRepository _personae;
        private readonly IExchangeRepository _exchanges;
        private readonly IDomicileRepository _domiciles;
        private readonly IProspectRepository _prospects;
        private readonly IBargainRepository _bargains;
        /// <summary>
        /// Starts false; Link sets it true and Clear resets it, so it reflects only the most recent
        /// completed load.
        /// </summary>
        private readonly ReactiveProperty<bool> _ready = new ReactiveProperty<bool>(false);

        public RepositoryManager(IDeserializationService deserializer, IJsonSerializer jsonSerializer,
            IJsonToBinaryConverter converter, IConfiguration configuration, ILogger logger,
            IQualityRepository qualities, IEventRepository events, IAreaRepository areas, ISettingRepository settings,
            IPersonaRepository personae, IExchangeRepository exchanges, IDomicileRepository domiciles,
            IProspectRepository prospects, IBargainRepository bargains)
        {
            _deserializer = deserializer;
            _jsonSerializer = jsonSerializer;
            _converter = converter;
            _configuration = configuration;
            _logger = logger;
            _qualities = qualities;
            _events = events;
            _areas = areas;
            _settings = settings;
            _personae = personae;
            _exchanges = exchanges;
            _domiciles = domiciles;
            _prospects = prospects;
            _bargains = bargains;
        }

        public UniRx.IObservable<object> WhenReady
        {
            // Only true values pass, so subscribers hear each move to ready; a ReactiveProperty
            // replays its current value on subscribe, so subscribing after loading fires at once,
            // and setting true again while already true emits nothing.
            get { return _ready.Where(x => x).Select(x => (object)x); }
        }

        public bool Ready
        {
            get { return _ready.Value; }
        }

        public List<string> ReturnRespositorySlugs()
        {
            // This order sets the order in which files are copied and downloaded; a fresh list is
            // built each call, so callers may change it.
            return new List<string> { QUALITIES, AREAS, EVENTS, EXCHANGES, PERSONAE, SETTINGS, DOMICILES, PROSPECTS, BARGAINS };
        }

        /// <summary>
        /// Copies the packaged binary content into the data directory, where it is not there yet.
        /// </summary>
        public void Extract()
        {
            Directory.CreateDirectory(_configuration.DataDirectory);
            // Names use the deserializer's extension, so only binary files are copied; an existing
            // target is never overwritten, which keeps downloaded or converted content, and a
            // missing source is skipped silently.
            foreach (var file in ReturnRespositorySlugs().Select(x => FileName(x, _deserializer.FileExtension)))
            {
                var source = Path.Combine(_configuration.ResourcesDirectory, file);
                var target = Path.Combine(_configuration.DataDirectory, file);
                if (File.Exists(source) && !File.Exists(target))
                {
                    File.Copy(source, target);
                }
            }
        }

        public void DownloadAndConvertToBinary()
        {
            DownloadJson();
            ConvertJsonToBinary();
        }

        public void DownloadJson()
        {
            Directory.CreateDirectory(_configuration.DataDirectory);
            // One client serves every file and is disposed after the loop.
            using (var client = new HttpClient())
            {
                foreach (var file in ReturnRespositorySlugs().Select(x => FileName(x, _jsonSerializer.FileExtension)))
                {
                    // The trailing slash makes the root act as a directory when resolving; without
                    // it, a root ending in "/Content" resolving "areas.json" would replace Content
                    // instead of going below it. The root must parse as an absolute URI, and
                    // because this runs before the try, a failure here ends the whole download
                    // rather than one file.
                    var source = new Uri(new Uri(_configuration.DataRootDirectoryUrl.TrimEnd('/') + "/"), file);
                    var target = Path.Combine(_configuration.DataDirectory, file);
                    try
                    {
                        // A file URI is copied with overwrite; anything else is fetched over HTTP,
                        // blocking on Result until the bytes arrive.
                        if (source.IsFile)
                        {
                            File.Copy(source.LocalPath, target, true);
                        }
                        else
                        {
                            File.WriteAllBytes(target, client.GetByteArrayAsync(source).Result);
                        }
                    }
                    catch (Exception e)
                    {
                        // The failing slug is logged and skipped and the rest still download; if
                        // the fetch itself failed, nothing was written for that slug, so an older
                        // file there stays.
                        _logger.LogError("Could not fetch " + source + ": " + e.Message);
                    }
                }
            }
        }

        public void ConvertJsonToBinary()
        {
            // Converts whatever JSON is present; a failed conversion is only logged, so a later
            // Initialise may read older or missing binaries.
            var result = _converter.ConvertAll();
            if (!result.IsSuccess)
            {
                _logger.LogError("Converting the content to binary failed: " + result.Message);
            }
        }

        public void Initialise()
        {
            // Each kind is cleared and refilled on its own; Link runs only after all nine, so
            // cross-references resolve against the complete set.
            Fill(_qualities, () => _deserializer.DeserializeQualities(QUALITIES));
            Fill(_areas, () => _deserializer.DeserializeAreas(AREAS));
            Fill(_events, () => _deserializer.DeserializeEvents(EVENTS));
            Fill(_exchanges, () => _deserializer.DeserializeExchanges(EXCHANGES));
            Fill(_personae, () => _deserializer.DeserializePersonae(PERSONAE));
            Fill(_settings, () => _deserializer.DeserializeSettings(SETTINGS));
            Fill(_domiciles, () => _deserializer.DeserializeDomiciles(DOMICILES));
            Fill(_prospects, () => _deserializer.DeserializeProspects(PROSPECTS));
            Fill(_bargains, () => _deserializer.DeserializeBargains(BARGAINS));
            Link();
        }

        public void Initialise(Action whenReady)
        {
            Initialise();
            if (whenReady != null)
            {
                whenReady();
            }
        }

        /// <summary>
        /// Kinds with no reader in loadedResourceRequests keep their current content.
        /// </summary>
        public void InitialiseForResources(Action whenReady, Dictionary<string, BinaryReader> loadedResourceRequests)
        {
            FillFrom(loadedResourceRequests, QUALITIES, _qualities, _deserializer.DeserializeQualitiesFromResources);
            FillFrom(loadedResourceRequests, AREAS, _areas, _deserializer.DeserializeAreasFromResources);
            FillFrom(loadedResourceRequests, EVENTS, _events, _deserializer.DeserializeEventsFromResources);
            FillFrom(loadedResourceRequests, EXCHANGES, _exchanges, _deserializer.DeserializeExchangesFromResources);
            FillFrom(loadedResourceRequests, PERSONAE, _personae, _deserializer.DeserializePersonaeFromResources);
            FillFrom(loadedResourceRequests, SETTINGS, _settings, _deserializer.DeserializeSettingsFromResources);
            FillFrom(loadedResourceRequests, DOMICILES, _domiciles, _deserializer.DeserializeDomicilesFromResources);
            FillFrom(loadedResourceRequests, PROSPECTS, _prospects, _deserializer.DeserializeProspectsFromResources);
            FillFrom(loadedResourceRequests, BARGAINS, _bargains, _deserializer.DeserializeBargainsFromResources);
            // Link and the ready flag run even when no reader matched, relinking whatever content
            // is already loaded.
            Link();
            if (whenReady != null)
            {
                whenReady();
            }
        }

        public void Clear()
        {
            // Ready drops before the repositories empty, so anything checking it mid-clear sees
            // the content as unavailable; WhenReady subscribers hear nothing, since false values
            // are filtered out.
            _ready.Value = false;
            _qualities.Clear();
            _events.Clear();
            _areas.Clear();
            _settings.Clear();
            _personae.Clear();
            _exchanges.Clear();
            _domiciles.Clear();
            _prospects.Clear();
            _bargains.Clear();
        }

        private void Link()
        {
            // Ready becomes true only after linking returns; if linking throws, the flag keeps its
            // previous value.
            ContentLinker.Link(_qualities, _events, _areas, _settings, _personae, _exchanges, _domiciles);
            _ready.Value = true;
        }

        private void FillFrom<T>(Dictionary<string, BinaryReader> readers, string slug, IRepository<T> repository,
            Func<BinaryReader, IList<T>> read) where T : Entity
        {
            BinaryReader reader;
            if (readers != null && readers.TryGetValue(slug, out reader))
            {
                // The reader is captured in the lambda, so Fill's error handling also covers
                // failures inside read.
                Fill(repository, () => read(reader));
            }
        }

        /// <summary>
        /// A kind that fails to load is logged and left empty, so the rest of the content still loads.
        /// </summary>
        private void Fill<T>(IRepository<T> repository, Func<IList<T>> read) where T : Entity
        {
            // Clearing before reading means a failed read leaves the kind empty rather than
            // holding stale content; a null list loads as an empty one.
            repository.Clear();
            try
            {
                repository.Load(read() ?? new List<T>());
            }
            catch (Exception e)
            {
                _logger.LogError("Could not load " + typeof(T).Name + " content: " + e.Message);
            }
        }

        private static string FileName(string slug, string extension)
        {
            // The extension may come with or without a leading dot: "qualities" with ".bin" or
            // "bin" both give "qualities.bin", while a null extension gives "qualities.".
            return slug + "." + (extension ?? string.Empty).TrimStart('.');
        }
    }
}
