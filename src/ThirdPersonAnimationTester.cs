/*
 * Test driver that picks one of eight run clips from raw input each frame. The input becomes a
 * normalized world-space direction, and its dot products with the object's forward and right axes
 * select the clip, which PlayClip registers and cross-fades. With no input both dots are 0 and no
 * clip is requested.
 */
using UnityEngine;

public class ThirdPersonAnimationTester : MonoBehaviour
{
    public AnimationInfo runForward;
    public AnimationInfo runBackwards;
    public AnimationInfo runFwdRight;
    public AnimationInfo runFwdLeft;
    public AnimationInfo runBackRight;
    public AnimationInfo runBackLeft;
    public AnimationInfo runRight;
    public AnimationInfo runLeft;

    private Animation m_AnimatedComponent;
    private Vector3 m_MovementVector;
    private float m_DotWithForward;
    private float m_DotWithRight;

    private void Start()
    {
        m_AnimatedComponent = GetComponentInChildren<Animation>();
    }

    private void Update()
    {
        // The axes map straight onto world x and z, so the same keys pick different clips as the
        // object turns.
        m_MovementVector = new Vector3(Input.GetAxisRaw("Horizontal"), 0, Input.GetAxisRaw("Vertical"));
        m_MovementVector.Normalize();

        m_DotWithForward = Vector3.Dot(m_MovementVector, transform.forward);
        m_DotWithRight = Vector3.Dot(m_MovementVector, transform.right);

        // Example: facing world +z, input (1, 0, 1) normalizes to about (0.71, 0, 0.71), both dots
        // are positive and runFwdRight plays. The dots are compared with exactly 0, so the
        // straight and strafe clips need an exactly aligned direction.
        if (m_DotWithForward > 0)
        {
            if (m_DotWithRight > 0)
            {
                PlayClip(runFwdRight);
            }
            else if (m_DotWithRight < 0)
            {
                PlayClip(runFwdLeft);
            }
            else
            {
                PlayClip(runForward);
            }
        }
        else if(m_DotWithForward < 0)
        {
            if (m_DotWithRight > 0)
            {
                PlayClip(runBackRight);
            }
            else if (m_DotWithRight < 0)
            {
                PlayClip(runBackLeft);
            }
            else
            {
                PlayClip(runBackwards);
            }
        }
        else if (m_DotWithForward == 0)
        {
            if (m_DotWithRight > 0)
            {
                PlayClip(runRight);
            }
            else if (m_DotWithRight < 0)
            {
                PlayClip(runLeft);
            }
        }
    }

    private void PlayClip(AnimationInfo p_animation)
    {
        if(p_animation.clip == null)
            return;
        // Adds the clip under its own name the first time it is needed, so clips need not be on
        // the Animation beforehand.
        if (m_AnimatedComponent.GetClip(p_animation.clip.name) == null)
        {
            m_AnimatedComponent.AddClip(p_animation.clip, p_animation.clip.name);
        }

        // Speed and layer are set again on every call before the cross-fade over blendTime.
        m_AnimatedComponent[p_animation.clip.name].speed = p_animation.speed;
        m_AnimatedComponent[p_animation.clip.name].layer = p_animation.layer;
        m_AnimatedComponent.CrossFade(p_animation.clip.name, p_animation.blendTime);
    }
}
