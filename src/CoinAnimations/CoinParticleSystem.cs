/*
 * Animates coins flying from a reward icon to the currency label, counting the reward label down
 * and the currency label up against one timer, lifeTime. Awake stops the particles and looks for
 * the destination; if the currency label does not exist yet, SetDestination waits for
 * UIMainUINotifier.Awaken. SetUp and SetDestination may come in either order, and whichever finds
 * the other already done starts PlayAnimation. State runs from Awaken through Initalized and
 * ParticlesFinished to AllFinished, and Paused freezes the timer while the MenuPopup UI is open.
 */
using DarkTonic.MasterAudio;

using UnityEngine;

namespace CoinAnimations
{
    public class CoinParticleSystem : MonoBehaviour
    {
        private enum State
        {
            Awaken,
            Initalized,
            ParticlesFinished,
            AllFinished,

            Paused
        }

        [SerializeField]
        private ParticleSystem ps;

		[SerializeField]
		private float animationLength;

        private UILabel rewardLabel;

        private UILabel currencyLabel;
        private GameObject destination;
        
        private int reward;
        private float waitTimeToStart;

        private float lifeTime;
        private State state;
        private State resumeState;

        private float currencyMinimumValue;
        private float currencyMaximumValue;

        /// <summary>
        /// rewardLabel is assigned only in SetUp, so a non-null value means SetUp has already run.
        /// </summary>
        private bool IsAlreadySetUp
        {
            get { return rewardLabel != null; }
        }

        private bool ShouldBePaused
        {
            get 
            {
                return AdditiveUI.IsUIOpen("MenuPopup");
            }
        }

        /// <summary>
        /// Pause deactivates the particle object, so an inactive object with no open menu is the
        /// signal to leave Paused.
        /// </summary>
        private bool ShouldResume
        {
            get { return !ps.gameObject.activeInHierarchy && !ShouldBePaused; }
        }

        #region Setup

        private void Awake()
        {
            InitializeValues();
        }

        private void CheckForAnimDestination()
        {
            destination = UIMainUINotifier.GetCurrencyLabel();

			if (destination == null)
			{
				UIMainUINotifier.Awaken += SetDestination;
			}
			else
			{
				SetDestination();
			}
        }
        #endregion
        #region Update

        private void Update()
        {
            CheckPauseState();

            UpdateCurrencyLabel();

            // The timer starts only once PlayAnimation sets Initalized, and it stays frozen while
            // Paused.
            if (state == State.Awaken || state == State.Paused)
            {
                return;
            }
            lifeTime -= Time.deltaTime;

            UpdateRewardLabel();

            CheckAnimationsEnd();
        }

        /// <summary>
        /// Drops a pending delayed PlayAnimation when the component or object is disabled.
        /// </summary>
        private void OnDisable()
        {
            CancelInvoke();
        }

        private void OnDestroy()
        {
            UIMainUINotifier.Awaken -= SetDestination;
        }
        #endregion

        #region Initialization

        /// <summary>
        /// Sets all values that can be set internally without requiring external set up.
        /// </summary>
        private void InitializeValues()
        {
            lifeTime = animationLength;
            // Update stays off until SetDestination finds the currency label, because
            // UpdateCurrencyLabel writes to it every frame.
            enabled = false;
            ps.Stop();
            ps.enableEmission = false;

            CheckForAnimDestination();
        }

        private void SetDestination()
        {
            if (destination == null)
            {
				destination = UIMainUINotifier.GetCurrencyLabel();
            }

            InitCurrency();

            if (IsAlreadySetUp)
            {
                if (waitTimeToStart == 0)
                {
                    PlayAnimation();
                }
                else
                {
                    Invoke("PlayAnimation", waitTimeToStart);
                }
            }

            // Update is enabled even before SetUp; state is still Awaken then, so only the pause
            // check and currency label run.
            enabled = true;
        }

        private void InitCurrency()
        {
            currencyLabel = destination.GetComponent<UILabel>();
        }

        private void CheckPauseState()
        {
            if (state == State.Paused)
            {
                if (ShouldResume)
                {
                    Resume();
                }
            }
            else
            {
                if (ShouldBePaused)
                {
                    Pause();
                }
            }
        }

        private void Pause()
        {
            ps.gameObject.SetActive(false);
            resumeState = state;
            state = State.Paused;
        }

        private void Resume()
        {
            ps.gameObject.SetActive(true);
            ps.Play();
            state = resumeState;
        }
        #endregion

        #region OperationState

        /// <summary>
        /// Ends in two phases: at lifeTime 0 emission stops, but coins already in flight need
        /// ps.startLifetime more seconds, so End waits until lifeTime is that far below 0, e.g.
        /// -0.5 for a startLifetime of 0.5.
        /// </summary>
        private void CheckAnimationsEnd()
        {
            if (lifeTime <= 0)
            {
                switch (state)
                {
                    case State.Initalized:
                        // Stop emission and let the particles die out naturally.
                        ps.enableEmission = false;
                        state = State.ParticlesFinished;
                        break;
                    case State.ParticlesFinished:
                        if (lifeTime + ps.startLifetime <= 0)
                        {
                            End();
                        }
                        break;
                }
            }
        }

        // sets currency label to the real value
        // stops coins going until a destination
        // "kills" this game object
        private void End()
        {
            UpdateCurrencyLabel();

            state = State.AllFinished;
            enabled = false;
            this.gameObject.SetActive(false);
        }
        #endregion

        #region Work

        private void UpdateRewardLabel()
        {
			// Mathf.Lerp clamps its factor to 0..1, so the label counts down from reward to 0 and
			// stays at 0 once lifeTime is negative; reward 100, animationLength 2 and lifeTime 1
			// show 50.
			int numberToShow = (int) Mathf.Lerp(0, reward, lifeTime / animationLength);
            rewardLabel.text = LocText.Instance.GetFormattedNumber(numberToShow);
        }

        private void UpdateCurrencyLabel()
        {
            // Adding the particle lifetime makes the currency reach its maximum exactly when End
            // fires: with animationLength 2 and startLifetime 0.5, progress starts at 1.25
            // (clamped to the minimum), is 0.5 at lifeTime 0.5 and 0 at lifeTime -0.5.
            float progress = (lifeTime + ps.startLifetime) / animationLength;
            int label = (int)Mathf.Lerp(currencyMaximumValue, currencyMinimumValue, progress);
            currencyLabel.text = LocText.Instance.GetFormattedNumber(label);
        }

        #endregion
        #region Public set up functions

        /// <summary>
        /// The minimum is shown before the coins arrive and the maximum after all of them have
        /// arrived.
        /// </summary>
        public void UpdateCurrency(float minimumValue, float maximumValue)
        {
            currencyMinimumValue = minimumValue;
            currencyMaximumValue = maximumValue;
        }

        public void SetUp(int reward, AnimationData data)
        {
            transform.parent = data.rewardIcon.transform;
            transform.localPosition = Vector3.zero;

            this.reward = reward;
            this.rewardLabel = data.rewardLabel;
            ps.emissionRate = data.coinRate;
            this.waitTimeToStart = data.waitTimeToStart;

            UpdateRewardLabel();

            CheckToPlayAnimation();
        }

        /// <summary>
        /// Needs a destination and does nothing after AllFinished; from Awaken it schedules
        /// PlayAnimation, and from the other states it only reactivates the object, restarting the
        /// particles while still emitting.
        /// </summary>
        public void CheckToPlayAnimation()
        {
            if (destination != null && state != State.AllFinished)
            {
                switch (state)
                {
                    case State.Awaken:
                        Invoke("PlayAnimation", waitTimeToStart);
                        break;
                    case State.Initalized:
                        gameObject.SetActive(true);
                        ps.Play();
                        break;
                    case State.ParticlesFinished:
                        gameObject.SetActive(true);
                        break;
                }
            }
        }

        public void PlayAnimation()
        {
            gameObject.SetActive(true);
            SetUpAnimationEnd();
            ps.Play();
            ps.enableEmission = true;
            state = State.Initalized;
        }

        /// <summary>
        /// Aims the emitter at the destination and sets particle lifetime to the travel time, so
        /// coins die on arrival: a distance of 3 at startSpeed 6 gives 0.5 seconds.
        /// </summary>
        private void SetUpAnimationEnd()
        {
            transform.LookAt(destination.transform.position);
            Vector3 distance = destination.transform.position - transform.position;
            ps.startLifetime = distance.magnitude / ps.startSpeed;
        }
        #endregion
    }
}
