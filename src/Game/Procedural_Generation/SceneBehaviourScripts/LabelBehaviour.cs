/*
 * Shows a text label over a landmark that fades in the first time the player enters its trigger,
 * awarding region experience and playing a sound while a second text briefly shows the amount
 * gained. A label already discovered at Start is shown at once, with no experience text and no
 * award.
 */
using DG.Tweening;
using Galdelio.Assets.Code.Galdelio.Audio.Interfaces;
using Galdelio.Assets.Code.Galdelio.Game.Helpers;
using Galdelio.Assets.Code.Galdelio.Game.Services;
using Galdelio.Assets.Code.Galdelio.Utilities.ExtensionMethods;
using UnityEngine;
using Zenject;

namespace Galdelio.Assets.Code.Galdelio.Game.Procedural_Generation.SceneBehaviourScripts {
    public class LabelBehavior : LandmarkBehaviour {
    
    [Inject] private ICharacterProgressionService _characterProgressionService = null;
    [Inject] private ISFXService _sfxService = null;
    
    public LabelType LType;
    public TextMesh textMesh;
    public TextMesh expMesh;
    [HideInInspector]
    public int Experience = 100;

    
    private bool _labelAlreadyDiscovered;
    
    public enum LabelType
    {
        Major,
        Minor
    }

    private void Start()
    {
      _labelAlreadyDiscovered = false;
      
      // Major labels use font size 72 and minor ones 36. Both texts start fully transparent so the
      // fades below can reveal them.
      textMesh.fontSize = LType == LabelType.Major ? 72 : 36;
      expMesh.color = textMesh.color = new Color(1, 1, 1, 0);

      // When IsDiscovered is already true at Start, the label appears immediately and
      // _labelAlreadyDiscovered shuts off the trigger path.
      if (IsDiscovered.Value)
      {
        _labelAlreadyDiscovered = true;
        LabelVisibleOnStart();
      }
    }
    
    public void OnTriggerEnter2D(Collider2D other)
    {
      if (_labelAlreadyDiscovered)
      {
        return;
      }
      
      if (other.HasTag(TagName.Player))
      {
        // The experience text is filled in before Discovered runs its fades, using the same region
        // amount that Discovered awards.
        expMesh.text = _characterProgressionService.ReturnExpForRegion() + " Experience Gained";
        Discovered();
      }
    }
    
    /// <summary>
    /// If character has previously seen label, then display as visible straight away, dont display Exp notification either
    /// </summary>
    private void LabelVisibleOnStart()
    {
      IsDiscovered.SetValueAndForceNotify(true);
      // A zero duration sets the label alpha to 1 straight away.
      DOTween
        .ToAlpha(
          () => textMesh.color,
          x => textMesh.color = x,
          1f,
          0);
    }
    
    public void Discovered()
    {
      if (!IsDiscovered.Value)
      {
        _characterProgressionService.AwardPlayerExp(_characterProgressionService.ReturnExpForRegion(), true);
        
        IsDiscovered.SetValueAndForceNotify(true);
      
        DOTween
          .ToAlpha(
            () => textMesh.color,
            x => textMesh.color = x,
            1f,
            1f
          );
        
        // Sequence the two DOTween ToAlpha calls to help with the visual display and flow of the Exp discovery text.
        Sequence mySequence = DOTween.Sequence();
        
        // The experience text fades in over one second, holds for one second and fades out over
        // one second, about three seconds in all. The label fade above runs alongside it.
        mySequence.Append(DOTween
          .ToAlpha(
            () => expMesh.color,
            x => expMesh.color = x,
            1f,
            1f
          ));
        
        mySequence.AppendInterval(1f);

        mySequence.Append(DOTween
          .ToAlpha(
            () => expMesh.color,
            x => expMesh.color = x,
            0f,
            1f
          ));
        
        _sfxService.Play(_sfxService.SFXList.DiscoverLabel, false);

        // This is set last, so any later trigger entry returns early in OnTriggerEnter2D.
        _labelAlreadyDiscovered = true;
      }
    }
  }
}
