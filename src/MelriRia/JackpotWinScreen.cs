/*
 * Shows a jackpot win amount on an instantiated prefab and closes it on a player click or by
 * itself. Create instantiates the prefab, stores the resource tag and parents it; Start formats
 * the amount, swaps the spin sound for the win sound and starts two coroutines. The close button
 * responds only after five seconds, and if nothing has closed the screen by ten seconds, onClose
 * runs on its own.
 */
using System.Collections;
using UnityEngine;

namespace MelriRia
{
    [RequireComponent(typeof(Screen))]
    public class JackpotWinScreen : MonoBehaviour{
        public tk2dUIItem m_CloseButton;
        public tk2dTextMesh m_WinAmountLayer;
        private Screen m_screen;
        private long m_winAmount;
        private bool closedManually = false;

        private string resourceRequestTag;

        public delegate void closePressed();

        public event closePressed onClosePressed;

        public static JackpotWinScreen Create(string resourceRequestTag, GameObject parent){
            GameObject jackpotWinScreenPrefab = ResourceManager.sharedManager.LoadPrefab("JackpotWinScreen", resourceRequestTag);
            GameObject winScreenInstance = (GameObject)GameObject.Instantiate(jackpotWinScreenPrefab);

            JackpotWinScreen instance  = winScreenInstance.GetComponent<JackpotWinScreen>();
            // Start runs only after Create returns, so the tag is already stored when Start loads
            // the win sound.
            instance.Construct(resourceRequestTag);
            winScreenInstance.transform.parent = parent.transform;
            return instance;
        }

		private void Construct(string resourceRequestTag)
		{
			this.resourceRequestTag = resourceRequestTag;
		}

        // Use this for initialization
        void Start(){
            m_screen =  GetComponent<Screen>();

            m_WinAmountLayer.text = Tools.getNumericFormatString (m_winAmount);

            SoundManager.sharedManager().stopSpinSound();
            SoundManager.sharedManager().playEffect(ResourceManager.sharedManager.LoadSound("jackpot_win_sound", resourceRequestTag));

            StartCoroutine(registerCloseButton());
            StartCoroutine(scheduleAutomaticClose());
        }

        public long WinAmount{
            get{
                return m_winAmount;
            }
            // Setting the amount refreshes the label at once, and Start formats it again, so a
            // value set before Start is still shown.
            set{
                this.m_winAmount = value;
                m_WinAmountLayer.text = Tools.getNumericFormatString (m_winAmount);
            }
        }

        private void onClose(){
            closedManually = true;

            // Unsubscribing keeps further clicks from starting the close sequence again while the
            // animation runs.
            m_CloseButton.OnClick -= onClose;

            //close animation
            m_screen.Close(()=>{
                SoundManager.sharedManager().playSpinSound();
                onClosePressed();
            });
        }

        private IEnumerator registerCloseButton(){
            yield return new WaitForSeconds(5f);
            m_CloseButton.OnClick += onClose;
        }

        private IEnumerator scheduleAutomaticClose(){
            yield return new WaitForSeconds(10f);

            // Every onClose call sets closedManually, including a click after the five-second
            // delay, so in that case the automatic close does nothing.
            if(!closedManually){
                onClose();
            }
        }

        // Update is called once per frame
        void Update(){}
    }
}
