/*
 * Generic file-backed repository for named entities: each entity is a JSON file named after its
 * Name, in a folder derived from the concrete class name. Reads deserialize the files and pass
 * them through Hydrate, and writes pass through Dehydrate. Both are virtual hooks that return the
 * entity unchanged unless overridden.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Priderel.Core.DataInterfaces;
using Galdelio.Assets.Code.Galdelio.Utilities;
using Galdelio.Assets.Code.Galdelio.Utilities.Serialization;

namespace Galdelio.Assets.Code.Galdelio.Game.Data
{
    public abstract class LocalRepositoryWithNameGet<T> : ILocalRepository<T>
        where T : global::Priderel.Core.EntityWithName
    {
        private readonly IFileHelper _fileHelper;
        private readonly IJsonSerializer _jsonSerializer;

        protected LocalRepositoryWithNameGet(IFileHelper fileHelper, IJsonSerializer jsonSerializer)
        {
            _fileHelper = fileHelper;
            _jsonSerializer = jsonSerializer;
        }

        protected virtual T Dehydrate(T entity)
        {
            return entity;
        }

        protected virtual T Hydrate(T entity)
        {
            return entity;
        }

        /// <summary>
        /// Reads and deserializes every file in the folder to find the Id, so cost grows with the
        /// folder; SingleOrDefault yields null when none match and throws if two files share the
        /// Id.
        /// </summary>
        public T Get(int id)
        {
            return _fileHelper.ReadAllTextFiles(StorageDirectory)
                .Select(x => _jsonSerializer.Deserialize<T>(x))
                .Where(y => y.Id == id)
                .Select(Hydrate)
                .SingleOrDefault();
        }

        /// <summary>
        /// Returns default(T), null for this class constraint, when the folder has no file to
        /// report.
        /// </summary>
        public virtual T MostRecentlyModified()
        {
            var filename = _fileHelper.NameOfMostRecentlyModified(StorageDirectory);
            if(filename != null)
            {
                return Hydrate(_jsonSerializer.DeserializeFromStream<T>(GetItemPath(filename)));
            }
            return default(T);
        }

        public IList<T> GetAll()
        {
            var list = new List<T>();
            foreach (var file in _fileHelper.ReadAllTextFiles(StorageDirectory))
            {
                var item = _jsonSerializer.Deserialize<T>(file);
                list.Add(Hydrate(item));
            }
            return list;
        }

        /// <summary>
        /// The file name comes from Name, so saving after a Name change writes a new file and
        /// leaves the old one; the instance passed in is returned.
        /// </summary>
        public virtual T SaveOrUpdate(T item)
        {
            _jsonSerializer.SerializeToStream(GetItemPath(item.Name + _jsonSerializer.FileExtension), Dehydrate(item));
            return item;
        }

        public void Delete(T item)
        {
            _fileHelper.DeleteFile(GetItemPath(item.Name + _jsonSerializer.FileExtension));
        }

        public T GetByName(string name)
        {
            var path = GetItemPath(name + _jsonSerializer.FileExtension);
            if (_fileHelper.FileOrDirectoryExists(path))
            {
                return Hydrate(_jsonSerializer.DeserializeFromStream<T>(path));
            }
            return default(T);
        }

        /// <summary>
        /// Skips Hydrate, and ToDictionary throws if two files share an Id.
        /// </summary>
        public Dictionary<int, string> GetNamesAndIds()
        {
            var list = new List<T>();
            foreach (var file in _fileHelper.ReadAllTextFiles(StorageDirectory))
            {
                list.Add(_jsonSerializer.Deserialize<T>(file));
            }
            return list.ToDictionary(item => item.Id, item => item.Name);
        }

        public string ReturnStorageDirectory()
        {
            return StorageDirectory;
        }

        protected string GetItemPath(string filename)
        {
            return Path.Combine(StorageDirectory, filename);
        }

        /// <summary>
        /// Uses the runtime type, so each subclass gets its own folder; e.g. a subclass named
        /// ItemRepository uses local-repository/itemrepository.
        /// </summary>
        private string StorageDirectory
        {
            get { return "local-repository/" + GetType().Name.ToLower(); }
        }
    }
}
