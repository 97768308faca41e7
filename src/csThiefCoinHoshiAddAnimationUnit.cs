/*
 * One star animation. Play starts the Animation and every particle system and marks the unit as
 * playing. evAniStarGoal forwards to evNeedKira subscribers, and evAniFinished clears the flag and
 * stops the particles.
 */
using UnityEngine;

public class csThiefCoinHoshiAddAnimationUnit : MonoBehaviour {
    [SerializeField]
    private Animation _anim;

    [SerializeField]
    private ParticleSystem[] _particles;

    public delegate void NeedKirakira();
    public event NeedKirakira evNeedKira;

    private bool _isPlaying;
    public bool IsPlaying
    {
        get { return _isPlaying; }
    }

    public void Play()
    {
        _isPlaying = true;
        _anim.Play();
        foreach(ParticleSystem particle in _particles)
        {
            particle.Play();
        }
    }

    public void evAniStarGoal()
    {
        if(evNeedKira != null)
        {
            evNeedKira();
        }
    }

    public void evAniFinished()
    {
        _isPlaying = false;
        foreach (ParticleSystem particle in _particles)
        {
            particle.Stop();
        }
    }
}
