/*
 * Asset holding a sprite sequence and timing settings for a flip-book animation. The frame
 * duration is kept at or above 0.02 seconds, both on editor validation and whenever it is read.
 */
using System.Linq;
using SelneTia.JalraTo.Fx;
using UnityEngine;

namespace SelneTia.JalraTo.Fx.FlipBooks
{
	[CreateAssetMenu(menuName = "JalraTo/FX/New Sprite FlipBook")]
	public class FlipBook : ScriptableObject
	{
		public int Id
		{
			get { return GetInstanceID(); }
		}

		[SerializeField]
		private Sprite[] _spriteSequence;

		public Sprite[] SpriteSequence
		{
			get { return _spriteSequence; }
		}

		[SerializeField]
		private float _frameDuration = 0.05f;
		
		private const float MinFrameDuration = 0.02f;

		public float FrameDuration
		{
			get
			{
				return Mathf.Max(_frameDuration, MinFrameDuration);
			}
		}
		
		[SerializeField]
		private float _delayBeforeStart;

		public float DelayBeforeStart
		{
			get { return _delayBeforeStart; }
		}

		[SerializeField]
		private int _desyncOffsetStep;
		
		public int DesyncOffsetStep
		{
			get { return _desyncOffsetStep; }
		}

		public void AddSpriteToSequence(Sprite targetComponentSprite)
		{
			// Concat builds a new array, so references to the previous SpriteSequence array do not
			// see the added sprite.
			_spriteSequence = _spriteSequence.Concat(new[] {targetComponentSprite}).ToArray();
		}
		
		private void OnValidate()
		{
		    _frameDuration = Mathf.Max(MinFrameDuration, _frameDuration);
		    if (_spriteSequence != null && _spriteSequence.Length > 0)
		    {
		        // The offset step is wrapped to the sequence length, so 10 with 8 sprites becomes
		        // 2, which gives the same frame offsets.
		        _desyncOffsetStep = _desyncOffsetStep % _spriteSequence.Length;
		    }
		}
		
	}
}
