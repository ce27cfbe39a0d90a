/*
 * Runs a figure that moves at the shared camera velocity until it touches the obstacle or dynamic
 * obstacle layer. Dying removes it from the world's pawn list, detaches it, plays the die
 * animation, stops its motion and destroys it 3 seconds later. The last pawn to die triggers a
 * crash game over. Update scales animation speed with forward distance, except while tumbling.
 */
using System.Collections.Generic;
using MMO.Framework;
using UnityEngine;

/// <summary>
/// Running figure that dies on touching an obstacle or a dynamic obstacle; the round ends once no
/// pawns remain.
/// </summary>
public class Pawn : MonoBehaviour
{
    private Animator m_Animator;
    private Rigidbody m_RB;
    public bool isDead;
    /// <summary>
    /// Stays -1 until Dead stores the fixed time of death.
    /// </summary>
    public float deadTimer;
    public bool isFinishRace;
    private AnimationState m_AnimationState;
    private string m_AnimationName = string.Empty;
    public List<Material> skinMaterials = new List<Material>();

    public Vector3 rbVelocity;

    void Awake()
    {
        m_Animator = GetComponent<Animator>();
        m_RB = GetComponent<Rigidbody>();

        SkinnedMeshRenderer[] smrs = GetComponentsInChildren<SkinnedMeshRenderer>();
        for (int i = 0; i < smrs.Length; ++i)
        {
            skinMaterials.Add(smrs[i].material);
        }

        deadTimer = -1;
    }

    void OnCollisionEnter(Collision other)
    {
        if (isDead)
        {
            return;
        }

        // Collisions after game over are ignored, so no pawn dies once the round has ended.
        if (GTWorld.Instance.state == GameState.GameOver)
        {
            return;
        }

        if (other.gameObject.layer == GTLayer.LayerObstacle || other.gameObject.layer == GTLayer.LayerObstacleDynamic)
        {
            Dead();
        }
    }

    private void Dead()
    {
        GTWorld.Instance.pawns.Remove(this);
        transform.parent = null;
        // Invoke calls DestroySelf by name after 3 seconds, which leaves time for the die
        // animation.
        Invoke("DestroySelf", 3);

        isDead = true;
        PlayAnimation("die");

        // Moved to the Ignore Raycast layer so further collisions no longer count against it.
        GTTools.SetLayer(gameObject, GTLayer.LayerIgnoreRaycast);

        // The pawn was removed first, so a count of zero means this was the last one.
        if (GTWorld.Instance.pawns.Count == 0)
        {
            GTWorld.Instance.EnterGameOverState(GameOverType.Crash, 1);
        }

        deadTimer = Time.fixedTime;
    }

    void Update()
    {
        if (m_AnimationName != string.Empty)
        {
            if (m_AnimationName != "tumbling")
            {
                // Speed grows with z: at z = 82 it is 2 + 82 / 41 = 4.
                m_Animator.speed = 2 + transform.position.z / 41;
            }
            else
            {
                m_Animator.speed = 1;
            }
        }
    }

    void FixedUpdate()
    {
        if (isDead)
        {
            m_RB.velocity = Vector3.zero;
            return;
        }

        switch (GTWorld.Instance.state)
        {
            case GameState.Gameplay:
                m_RB.velocity = GTWorld.camVelocity;
                break;
            case GameState.GameOver:
                m_RB.velocity = GTWorld.camVelocity;
                break;
        }

        rbVelocity = m_RB.velocity;
    }

    void DestroySelf()
    {
        Destroy(gameObject);
    }

    public void PlayAnimation(string animName, float offset = 0)
    {
        // Repeated requests for the current clip are ignored, so it is not restarted every frame.
        if (m_AnimationName == animName)
        {
            return;
        }
        m_Animator.Play(animName, 0, offset);
        m_AnimationName = animName;
    }
}
