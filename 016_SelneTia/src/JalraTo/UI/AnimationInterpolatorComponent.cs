/*
 * Cycles through a list of interpolator groups like a carousel. A trigger picks the current group
 * and the one after it, wrapping at the end of the array, and hides all other groups. It then
 * animates the current group out while the next one animates in. Start triggers index 0, so the
 * first transition plays as soon as the component starts.
 */
using UnityEngine;

namespace SelneTia.JalraTo.UI
{
	public class AnimationInterpolatorComponent:MonoBehaviour, IAnimationSwapper
	{
		[SerializeField] private AnimationInterpolatorGroupComponent[] _animationInterpolators;
		private int _currentIndex = -1;
		private int _nextIndex = -1;
		
		private int MaxIndex
		{
			get
			{
				return _animationInterpolators.Length;
			}
		}

		/// <summary>
		/// Wraps an index into the array: with three groups, index 3 gives 0 and index 4 gives 1.
		/// </summary>
		private int GetCBufferIndexValue(int index)
		{
			return index % MaxIndex;
		}

		/// <summary>
		/// Snapping both groups first gives each animation a known starting pose: the outgoing
		/// group starts from its in state and the incoming one from its start state.
		/// </summary>
		private void SetWithStartValue(int index, int nextIndex)
		{
			_animationInterpolators[index].SetInState();
			_animationInterpolators[nextIndex].SetStartState();
		}
		
		private void Interpolate(int index, int nextIndex)
		{
			SetWithStartValue(index, nextIndex);

			_animationInterpolators[index].DoAnimationOut();
			_animationInterpolators[nextIndex].DoAnimationIn();
		}
		
		private void SetActive(int idex, bool value)
		{
			_animationInterpolators[idex].gameObject.SetActive(value);
		}

		private void DisabelAll()
		{
			for (int i = 0; i < MaxIndex; i++)
			{
				SetActive(i, false);
			}
		}

		
		private void Start()
		{
			SetTrigger(0);
		}

		private void ForceUpdate(int index)
		{
			// Index -1 means no trigger has run yet, so nothing is updated.
			if (index >= 0)
			{
				_animationInterpolators[index].ForceUpdate();
			}
		} 
		
		public void ForceUpdate()
		{
			ForceUpdate(_currentIndex);
			ForceUpdate(_nextIndex);
		} 
		
		public void SetTrigger(int trigger)
		{
			// With three groups, trigger 2 makes current 2 and next 0; with a single group both
			// indices are 0.
			_currentIndex = GetCBufferIndexValue(trigger);
			_nextIndex = GetCBufferIndexValue(_currentIndex + 1);
			DisabelAll();
			SetActive(_currentIndex, true);
			SetActive(_nextIndex, true);
			Interpolate(_currentIndex, _nextIndex);
		}
		
		public void SetNextTrigget()
		{
			SetTrigger(_currentIndex + 1);
		}
		
	}
}
