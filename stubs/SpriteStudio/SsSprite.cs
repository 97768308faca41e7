// Stands in for SpriteStudio's SsSprite: plays an SsAnimation on the Time clock and reports when the plays end.
using System.Collections.Generic;
using UnityEngine;

public class SsSprite : MonoBehaviour, IStandInBusy
{
	public delegate void AnimationCallback(SsSprite sprite);

	/// <summary>Called when the last of PlayCount plays ends.</summary>
	public AnimationCallback AnimationFinished;

	public bool PlayAtStart = true;
	public bool DestroyAtEnd;
	/// <summary>How many times the animation plays; 0 loops for ever.</summary>
	public int PlayCount;
	public float Speed = 1f;
	public float AnimFrame;
	public float EndFrame;
	/// <summary>The materials the sprite draws with: those of its animation's image files.</summary>
	public Material[] _materials = new Material[0];

	SsAnimation _animation;
	SsPart[] _parts;
	bool _playing;
	int _played;

	public SsAnimation Animation
	{
		get { return _animation; }
		set
		{
			_animation = value;
			AnimFrame = 0f;
			_played = 0;
			if (value == null)
			{
				_parts = null;
				_materials = new Material[0];
				_playing = false;
				return;
			}
			List<Material> mats = new List<Material>();
			foreach (SsImageFile image in value.ImageList) mats.AddRange(image.materials);
			_materials = mats.ToArray();
			EndFrame = value.EndFrame;
			_parts = new SsPart[] { new SsPart() };
			_playing = PlayAtStart;
		}
	}

	public SsPart[] GetParts()
	{
		return _parts;
	}

	public bool IsPlaying()
	{
		return _playing;
	}

	public void Play()
	{
		if (_animation == null) return;
		if (PlayCount > 0 && _played >= PlayCount)
		{
			_played = 0;
			AnimFrame = 0f;
		}
		_playing = true;
	}

	public void Pause()
	{
		_playing = false;
	}

	public bool IsBusy
	{
		get { return _playing && PlayCount > 0 && enabled && gameObject.activeInHierarchy; }
	}

	void Update()
	{
		if (!_playing || _animation == null) return;
		float fps = _animation.FPS > 0 ? _animation.FPS : 30;
		AnimFrame += Time.deltaTime * fps * Speed;
		float length = EndFrame + 1f;
		while (AnimFrame > EndFrame)
		{
			_played++;
			if (PlayCount > 0 && _played >= PlayCount)
			{
				AnimFrame = EndFrame;
				_playing = false;
				if (AnimationFinished != null) AnimationFinished(this);
				if (DestroyAtEnd) Destroy(gameObject);
				return;
			}
			AnimFrame -= length;
		}
	}
}
