/*
 * Defines the four tags a collectables item container link can take, returned by TagOptions. Each
 * tag also has a static integer id hashed from the same string with Animator.StringToHash. The ids
 * are computed once when the type initializes.
 */
using System;
using UnityEngine;

namespace SelneTia.JalraTo.Views
{
    [Serializable]
    public sealed class CollectablesItemContainerComponentLink : FixedTagOptionsComponentLink
    {
	    private const string StarsContainer = "StarsContainer";
	    public static readonly int StarsContainerId = Animator.StringToHash(StarsContainer);

	    private const string LockedFrameImage = "LockedFrameImage";
	    public static readonly int LockedFrameImageId = Animator.StringToHash(LockedFrameImage);

	    private const string UnlockedFrameImage = "UnlockedFrameImage";
	    public static readonly int UnlockedFrameImageId = Animator.StringToHash(UnlockedFrameImage);

	    private const string ParticlesContainer = "ParticlesContainer";
	    public static readonly int ParticlesContainerId = Animator.StringToHash(ParticlesContainer);

	    /// <summary>
	    /// TagOptions returns this array, so its order is the order callers see. A new tag needs
	    /// both its constant and an entry here.
	    /// </summary>
	    private readonly string[] _tagOptions = new string[]
	    {
		    StarsContainer,
		    LockedFrameImage,
		    UnlockedFrameImage,
		    ParticlesContainer
	    };
	    
		public override string[] TagOptions { get { return _tagOptions; } }
    }
}
