/*
 * Drives a collectable item's locked or unlocked look, either at once or as a timed animation.
 * SetState picks a normalized time of 0 or 1 and applies it once. PlayUnlockAnimation runs
 * UnlockAnimation on the shared CoroutineScheduler, which steps the time each frame and hands it
 * to SetLockAmount. SetLockAmount is the one place that turns a normalized time into item scale,
 * item alpha, star scale, star alpha and background alpha. Initialize must run before either path,
 * because the scaling multiplies the base scales it captures.
 */
using System;
using System.Collections;
using SelneTia.JalraTo.Core.Extensions.Unity;
using SelneTia.JalraTo.EditorDebug;
using SelneTia.JalraTo.Fx;
using SelneTia.JalraTo.Utilities.CoroutineScheduler;
using SelneTia.CyleBex.Collectables.Model;
using SelneTia.Framework.Utilities;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.Serialization;
using Random = UnityEngine.Random;

public class ItemController : MonoBehaviour
{
	[Header("Animation Curves")]
	[Space]
	[SerializeField]
	[FormerlySerializedAs("unlockedSizeAnimation")]
	private AnimationCurve _unlockedSizeAnimation;
	[SerializeField]
	[FormerlySerializedAs("revealEffectAnimation")]
	private AnimationCurve _revealEffectAnimation;
	[SerializeField]
	private bool _debugTriggerUnlocked;

	[Header("Component References")]
	[Space]
	[SerializeField]
	[FormerlySerializedAs("itemRectTransform")]
	private RectTransform _itemRectTransform;
	[SerializeField]
	[FormerlySerializedAs("starsRectTransform")]
	private RectTransform _starsRectTransform;
	[SerializeField]
	[FormerlySerializedAs("unlockBackground")]
	private Image _unlockBackground;

	[Header("Animation Events")]
	[Space]
	public UnityEvent OnAwakeAnim;
	[Space]
	[FormerlySerializedAs("_OnStartAnim")]
	public UnityEvent OnStartAnim;
	[FormerlySerializedAs("_OnFinishAnim")]
	public UnityEvent OnFinishAnim;

	[Header("Animation Lenght in seconds")]
	[SerializeField]
	[FormerlySerializedAs("animationLengthInSeconds")]
	private float _animationLengthInSeconds = 1f;
	
	[Header("Current frame(Normalized)")]
	[Space]
	[SerializeField]
	[FormerlySerializedAs("_frame")]
	[ReadOnly]
	private float _normalizedTime;
	
	private Vector3 _initialItemScale;
	private Vector3 _initialStarsScale;
	private UIAnimateMaterial _animateMaterial;
	/// <summary>
	/// Enumerator returned by the scheduler, kept so OnDestroy can stop a running animation.
	/// </summary>
	private IEnumerator _unlockAnimationEnumerator;

	private bool _isInitialized;
	private Image[] _starImages;
	public Image[] StarImages
	{
		get
		{
			// An empty result is queried again on the next access, so stars found later are still
			// picked up.
			if (_starImages == null || _starImages.Length == 0)
			{
				_starImages = _starsRectTransform.GetComponentsInChildren<Image>();
			}
			return _starImages;
		}
	}

	private Image _itemImage;
	
	private void Awake() {
		Initialize();
	}

    private void OnDestroy()
    {
        if(_unlockAnimationEnumerator != null)
            SingletonBehaviour<CoroutineScheduler>.Instance.StopCoroutine(_unlockAnimationEnumerator);
        
        SingletonBehaviour<CoroutineScheduler>.Instance.StopCoroutine(UnlockAnimation());
    }


    private void Initialize() {
		// Guard so that Awake and edit-mode SetState calls capture the base scales only once;
		// capturing again mid-animation would store an already scaled value as the base.
		if (_isInitialized)
			return;
		
		_isInitialized = true;
		_initialItemScale = _itemRectTransform.localScale;
		_initialStarsScale = _starsRectTransform.localScale;

		// The material animator stays off until UnlockAnimation turns it on. Its Image is the item
		// image that SetLockAmount fades.
		_animateMaterial = _itemRectTransform.GetComponentInChildren<UIAnimateMaterial>();
		_animateMaterial.enabled = false;
		_itemImage = _animateMaterial.GetComponent<Image>();
	}
	
	public void PlayUnlockAnimation() {
		_debugTriggerUnlocked = false;
		
		// Invoked synchronously before the coroutine is queued; the start and finish events are
		// handed to the scheduler as callbacks.
		OnAwakeAnim.Invoke();
		_unlockAnimationEnumerator = SingletonBehaviour<CoroutineScheduler>.Instance.RunCoroutine(UnlockAnimation(), 
			CoroutineScheduler.CoroutineGroupType.DefaultGroup,
			OnStartAnim.Invoke,
			OnFinishAnim.Invoke);
	}
	
	private IEnumerator UnlockAnimation() 
	{
		_animateMaterial.enabled = true;
		// Each pass advances by the frame's share of the length, so a 1 s length at 60 fps takes
		// about 60 passes; the last value handed on can be a little above 1.
		while (_normalizedTime <= 1f) 
		{
			_normalizedTime += Time.deltaTime / _animationLengthInSeconds;

			SetLockAmount(_normalizedTime);
			
			yield return new WaitForEndOfFrame();
		}
		_animateMaterial.enabled = false;
		// Reset so the next run starts from zero.
		_normalizedTime = 0;
	}

	private void SetLockAmount(float normalizedTime)
	{
		// Clamping keeps curve lookups in 0..1, while the raw time is still used for the alpha
		// values below.
		float size = _unlockedSizeAnimation.Evaluate(Mathf.Clamp01(normalizedTime));
		float revealEffect = _revealEffectAnimation.Evaluate(Mathf.Clamp01(normalizedTime));
		//starts out faster
		float starsSize = _unlockedSizeAnimation.Evaluate(Mathf.Clamp01(normalizedTime * 2));

		_itemRectTransform.localScale = _initialItemScale * size;

		_itemImage.color = new Color(1, 1, 1, revealEffect);

		// Stars read the size curve at double speed, so they reach its end at t = 0.5. The value
		// is divided by 1.25 but never drops below the initial scale: a curve value of 1.5 gives
		// 1.2x, and a value of 1 gives 1x.
		_starsRectTransform.localScale = _initialStarsScale * Mathf.Max((starsSize) / 1.25f, 1);

		for (int i = 0; i < StarImages.Length; i++) {
			// Keeps each star's own RGB and replaces only the alpha with the raw time.
			StarImages[i].color = new Color(StarImages[i].color.r, StarImages[i].color.g, StarImages[i].color.b, normalizedTime);
		}
		
		_unlockBackground.color = new Color(1, 1, 1, normalizedTime);
	}

	public void SetState(ItemState state, bool isViewForInventory)
	{
		// Outside play mode Awake has not run, so the base scales and image are captured here
		// first.
		if(!Application.isPlaying)
			Initialize();

		// Uncollected items show as locked, and so do collected items outside the inventory view;
		// COLLECTED with isViewForInventory true shows unlocked.
		bool shouldDisplayAsLocked = state == ItemState.UNCOLLECTED
		                             || !isViewForInventory && state == ItemState.COLLECTED;
		
		float normalizedTime = shouldDisplayAsLocked ? 1 : 0;
		SetLockAmount(normalizedTime);

		// This is the same Image as _itemImage, so it overrides the reveal alpha SetLockAmount
		// just set: fully opaque when locked, invisible otherwise.
		Image itemRenderer = _animateMaterial.GetComponent<Image>();
		float alpha = shouldDisplayAsLocked? 1f : 0f;
		itemRenderer.color = new Color(1, 1, 1, alpha);
		if (shouldDisplayAsLocked)
			itemRenderer.material = null;
	}
}
