/*
 * Summary of one lineage's save, used to list saves without loading the full character.
 */
using System;
using Newtonsoft.Json;

namespace Galdelio.Assets.Code.Galdelio.Game.Data
{
    public class SaveFileSnippet
    {
        public string Name;
        public string Location;
        public string Region;
        public DateTime SavedOn;
        public string GameVersion;
        /// <summary>
        /// Not written to the file; ReturnAllSnippets fills it from the folder name.
        /// </summary>
        [JsonIgnore]
        public string LineageFolderName;
    }
}
