using System.Collections.Generic;
using Galdelio.Game.Data;

namespace Galdelio.Assets.Code.Galdelio.Game.Data
{
    /// <summary>
    /// Saves characters by lineage folder, as a major and a minor save, with their snippets.
    /// </summary>
    public interface ICharacterRepository
    {
        GaldelioCharacter LoadCharacter(bool majorSave, string lineageFolder);
        GaldelioCharacter SaveOrUpdate(GaldelioCharacter character, bool majorSave, string lineageFolder);
        string GetMostRecentSaveName();
        string GetNewLineageFolder();
        int SaveFolderCount();
        void Delete(GaldelioCharacter character);
        List<SaveFileSnippet> EnsurePresenceOfSnippets();
        List<SaveFileSnippet> ReturnAllSnippets();
        void SnippetSaveOrUpdate(GaldelioCharacter character, string lineageFolder);
    }
}
