/*
 * Owns the current character. It creates and sets characters, saves and loads by lineage folder
 * name or the most recent save, and saves and loads an avatar texture. It also presents qualities,
 * slot and category possessions, quest objectives, facets and the armament in a slot.
 */
using System.Collections.Generic;
using Priderel.Core;
using Priderel.Interfaces.Enums;
using Priderel.Presentation.PresentationData;
using Galdelio.Assets.Code.Galdelio.Game.Data;
using Galdelio.Game.Data;
using UnityEngine;

namespace Galdelio.Assets.Code.Galdelio.Game.Services
{
    public interface ICharacterService
    {
        GaldelioCharacter CurrentCharacter { get; }
        void SetCurrentCharacter(GaldelioCharacter character);
        /// <summary>
        /// Save and LoadSave both take a flag for the major kind of save, so the caller chooses
        /// which kind is written or read.
        /// </summary>
        void Save(bool majorPort);

        GaldelioCharacter CreateCharacter(string characterName);

        void CreateNewSave(string characterName);

        void SaveAvatar(string lineageFolderName);
        Texture2D LoadAvatar(string lineageFolderName);

        void LoadSave(string lineageFolderName, bool majorSave);
        void LoadMostRecentSave();
        void AttemptToLoadSave(SaveFileSnippet saveSnippet);
        PossessionPresentation GetEquippedQuality(Quality quality);
        List<PossessionPresentation> GetPossessionsForSlot(Quality quality);
        PossessionPresentation GetQuality(Quality quality);
        List<PossessionPresentation> GetPossessionsForCategory(Category category);
        List<PossessionPresentation> GetObjectivesForQuest(int questId);
        List<PossessionPresentation> GetCharacterFacets();
        IEquipment GetArmament(SlotType type);
    }
}
