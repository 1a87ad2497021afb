/*
 * Stages each sidekick attack as a small state machine per sidekick slot. A start-attack event
 * puts a MoveToCenterState in the slot at the sidekick's ProviderIndex, and Update ticks every
 * slot each frame. That state moves the effect to the centre and then chains AnimationStates: mid,
 * mid-to-top, then the attack clip. The attack clip calls AttackNow partway through and repeats
 * while it returns true. When it returns false, the slot goes idle, GoAway is called and both
 * spawned objects are destroyed.
 */
using System;
using UnityEngine;

public class SidekickAttackEffectHandler : MonoBehaviour
{
    public GameObject SidekickAttack;
    public float MoveToCenterDuration = 2.0f;
    public float AttackTimeAfterAnimationStart = 0.5f;

    public string Anchor = "PositionAnchor";
    public string MidAnimation = "SideKickMidAnimation";
    public string MidToTopAnimation = "SideKickMidToTopAnimation";
    public string AttacksAnimation = "SideKickAttacksAnimation";

    private State[] m_state;
    
    void Start()
    {
        SidekicksHandler.Instance.Events.SideKickStartsAttackEvent += SideKickStartsAttackEvent;
    }

    void SideKickStartsAttackEvent(SidekickBehaviour sidekick)
    {
        // The array is sized from SidekickAttackStrength so every ProviderIndex has a slot, and
        // every slot starts idle.
        if (m_state == null)
        {
            m_state = new State[CoreGameplay.Instance.AvatarDataProvider.SidekickAttackStrength.Length];
            for (var i = 0; i < m_state.Length; i++)
                m_state[i] = new IdleState();
        }

        // During splash time no animation runs. AttackNow(true) skips the attack and only releases
        // the fight and selection locks.
        if (!GameStateHandler.Instance.SplashTime.Running)
            m_state[sidekick.ProviderIndex] = new MoveToCenterState(sidekick, this, sidekick.ProviderIndex);
        else
            sidekick.AttackNow(true);

    }

    void Update()
    {
        if (m_state == null)
            return;

        // States replace their own slot from inside Update. Replacing array elements inside
        // foreach is allowed, and the new state first runs on the next frame.
        foreach (State m in m_state)
            m.Update(this);
    }

    private class State
    {
        public virtual void Update(SidekickAttackEffectHandler handler)
        {
        }

    }

    private class IdleState : State
    {

    }

    /// <summary>
    /// Timing here uses Unity Time, while AnimationState uses the logic clock.
    /// </summary>
    private class MoveToCenterState : State
    {
        private readonly SidekickBehaviour m_sidekick;
        private Transform m_transform;
        private Transform m_sTranform;
        private float m_fStartTime;

        private int m_index;
        
        public MoveToCenterState(SidekickBehaviour sidekick, SidekickAttackEffectHandler handler, int index)
        {
            m_sidekick = sidekick;
            
            m_fStartTime = Time.time;
            m_index = index;
            m_transform = (Instantiate(handler.SidekickAttack) as GameObject).transform;
            m_transform.parent = CoreGameplay.Instance.Anchor.transform;

            m_sTranform = (Instantiate(sidekick.GetPrefab()) as GameObject).transform;
            // The sidekick sprite is parented under the effect's child named by Anchor, so it
            // follows the effect's animations.
            m_sTranform.parent = m_transform.FindChild(handler.Anchor).transform;
            m_sTranform.GetComponent<tk2dSprite>().SortingOrder = 7;
            m_sTranform.localPosition = new Vector3(0, 0, -5);

            m_transform.localPosition = new Vector3(0, 0, 0);
            m_transform.position = sidekick.GetPosition();

            m_transform.positionTo(handler.MoveToCenterDuration, new Vector3(0, 0, handler.SidekickAttack.transform.position.z), false);
        }

        public override void Update(SidekickAttackEffectHandler handler)
        {
            base.Update(handler);

            // On the frame the switch happens, the splash check below still runs on the same
            // transform.
            if (Time.time > m_fStartTime + handler.MoveToCenterDuration)
            {
                handler.m_state[m_index] = new AnimationState(m_transform, m_transform.GetComponentInChildren<Animation>(), handler.MidAnimation, AfterMidAnimation);
            }

            if (GameStateHandler.Instance.SplashTime.Running)
                m_transform.gameObject.SetActive(false);
        }

        private void AfterMidAnimation(Transform transform, Animation animation, SidekickAttackEffectHandler handler, AnimationState state)
        {
            handler.m_state[m_index] = new AnimationState(transform, animation, handler.MidToTopAnimation, AfterMidToTopAnimation);
        }

        private void AfterMidToTopAnimation(Transform transform, Animation animation, SidekickAttackEffectHandler handler, AnimationState state)
        {
            var nextState = new AnimationState(transform, animation, handler.AttacksAnimation, AfterAttacksAnimation);
            // The attack happens AttackTimeAfterAnimationStart into the clip. Its bool result is
            // stored for the callback that runs when the clip ends.
            nextState.SetIntercept(handler.AttackTimeAfterAnimationStart, () =>
            {
                nextState.InterceptResult = m_sidekick.AttackNow();
            });

            handler.m_state[m_index] = nextState;
        }

        private void AfterAttacksAnimation(Transform transform, Animation animation, SidekickAttackEffectHandler handler, AnimationState state)
        {
            // True means attack power remains, so the attack clip replays with a fresh intercept.
            // False ends the sequence and destroys both spawned objects.
            if ((bool)state.InterceptResult)
            {
                var nextState = new AnimationState(transform, animation, handler.AttacksAnimation, AfterAttacksAnimation);
                nextState.SetIntercept(handler.AttackTimeAfterAnimationStart, () =>
                {
                    nextState.InterceptResult = m_sidekick.AttackNow();
                });

                handler.m_state[m_index] = nextState;
            }
            else
            {
                handler.m_state[m_index] = new IdleState();
                m_sidekick.GoAway();

                Destroy(m_sTranform.gameObject);
                Destroy(transform.gameObject);
            }
        }
    }

    /// <summary>
    /// Plays one clip on the logic clock and can run one action at a set time after the clip
    /// starts. Once the clip's length has passed, it hands control to the callback.
    /// </summary>
    private class AnimationState : State
    {
        public delegate void AfterAnimationHandler(Transform transform, Animation animation, SidekickAttackEffectHandler handler, AnimationState state);
        private readonly Transform m_transform;
        private readonly string m_clip;
        private readonly AfterAnimationHandler m_callback;
        private readonly Animation m_animation;
        private float m_endTime;

        private float m_interceptWhen;
        private Action m_interceptWhat;
        public object InterceptResult;

        public AnimationState(Transform transform, Animation animation, string clip, AfterAnimationHandler callback)
        {
            m_transform = transform;
            m_animation = animation;
            m_clip = clip;
            m_callback = callback;

            animation.Stop();
            animation.Play(clip);

            // The end time uses the clip's length at normal speed. Because Update sets the clip
            // speed to the logic time scale, the clip finishes near that logic time.
            m_endTime = CoreGameplay.Instance.CustomTime.Logic.Time + animation.GetClip(m_clip).length;
        }

        public void SetIntercept(float when, Action what)
        {
            m_interceptWhen = CoreGameplay.Instance.CustomTime.Logic.Time + when;
            m_interceptWhat = what;
        }

        public override void Update(SidekickAttackEffectHandler handler)
        {
            base.Update(handler);

            if (GameStateHandler.Instance.SplashTime.Running)
                m_transform.gameObject.SetActive(false);

            m_animation[m_clip].speed = CoreGameplay.Instance.CustomTime.Logic.TimeScale;

            // intercepting means execution of f in "when" seconds after the animation got started
            if(m_interceptWhat != null && CoreGameplay.Instance.CustomTime.Logic.Time > m_interceptWhen)
            {
                m_interceptWhat.Invoke();

                // make intercepor_f null to avoid another invokation
                m_interceptWhat = null;
            }

            // The intercept is checked first, so when both times pass on the same frame the action
            // still runs before the callback reads InterceptResult.
            if (CoreGameplay.Instance.CustomTime.Logic.Time > m_endTime)
                m_callback(m_transform, m_animation, handler, this);
        }
        
    }
}
