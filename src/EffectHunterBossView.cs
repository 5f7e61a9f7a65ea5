using UnityEngine;

/// <summary>
/// The perfect / cool / bad effect shown where a boss target was hit. It plays once and goes.
/// </summary>
public class EffectHunterBossView : MonoBehaviour
{
    public Animation Anim;
    public float LifeTime = 1f;

    public void Play()
    {
        Anim.Play();
        Destroy(gameObject, LifeTime);
    }
}
