/*
 * Looks up the animation data configured for a coin animation type and passes it, with the reward,
 * to the coin particle system after the base setup has run.
 */
using System;
using UnityEngine;

namespace CoinAnimations
{
    public class DebriefCoinAnimationSelector : CoinAnimationSettings
    {
        [Serializable]
        public struct AnimationTypeData
        {
            public Type type;
            public AnimationData data;
        }

        [SerializeField]
        private AnimationTypeData[] types;

        /// <summary>
        /// The label counts up from the balance before the reward to the current one: currency 500
        /// with reward 100 runs from 400 to 500.
        /// </summary>
        protected override void UpdateCurrency(float playerCurrency)
        {
            coinParticleSystem.UpdateCurrency(
                playerCurrency - reward, playerCurrency);
        }

        public void Setup(Type type, int reward)
        {
            base.Setup(reward);
            AnimationData data = Get(type);
            coinParticleSystem.SetUp(reward, data);
        }

        private AnimationData Get(Type type)
        {
            foreach (AnimationTypeData typeData in types)
            {
                if (typeData.type == type)
                {
                    return typeData.data;
                }
            }
            return default(AnimationData);
        }

    }
}
