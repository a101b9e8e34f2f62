/*
 * At start, sets the speed and wrap mode of the single clip named AnimationName on the Animation
 * component of the same object, using the values from the inspector.
 */
using UnityEngine;
[RequireComponent(typeof(Animation))]
public class AnimationSpeedController : MonoBehaviour
{
    public float AnimationSpeed = 1;
    public WrapMode AnimationWrapMode = WrapMode.Loop;
    public string AnimationName = "Take 001";
    private Animation _CurrentAnimation;
    void Start()
    {
        _CurrentAnimation = GetComponent<Animation>();
        if (_CurrentAnimation != null)
        {
            _CurrentAnimation[AnimationName].speed = AnimationSpeed;
            _CurrentAnimation[AnimationName].wrapMode = AnimationWrapMode;
        }
    }
}
