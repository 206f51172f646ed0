/*
 * Runs a four-row cloud bonus round, driven by the results that StartBonus precomputes. Start
 * places Zeus and the text bar, then runs an intro that flashes the first row and enables it. Each
 * pick takes the next result from the front of m_bonusResults: while results remain, the pick adds
 * to the score, glares the chosen cloud, drops the others and raises the next row. Once the list
 * is empty, a pick brings lightning and ends the round after a delay; passing the fourth row
 * splits the remaining front result into three lightning-struck additions. StartBonus must run
 * before any pick, because picks consume its list and the round ends by invoking OnBonusEnd.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

namespace MelriRia.Bonuses
{
	/// <summary>
	/// Start fetches this Screen, and both ending paths close it.
	/// </summary>
	[RequireComponent(typeof(Screen))]
	public class MythologyBonus : AbstractPresetScoreBonus
	{ 
		/// <summary>
		/// Sets how many results the generator produces, and MoveToNextCloudRow's switch handles
		/// exactly indices 0 to 3; the array itself is replaced in Start by the rows found among
		/// the children.
		/// </summary>
		public const int NUMBER_OF_CLOUD_ROWS= 4;

		public AudioClip backgroundMusic;
		public AudioClip lightningStrike;
		public AudioClip holyWin;
		public AudioClip zeusLaugh;
		public AudioClip electricShock;
		public AudioClip zeusTaunt;
		public AudioClip zeusAppearance;

		/// <summary>
		/// Assigned in StartBonus and invoked once by EndGame when the round finishes.
		/// </summary>
		public Action OnBonusEnd;

		public tk2dTextMesh scoreText;

		public GameObject cloudRow1;
		public GameObject cloudRow2;
		public GameObject cloudRow3;
		public GameObject cloudRow4;

		public GameObject zeusObject;

		public GameObject scoreBar;
		public GameObject textBar;

		private Zeus m_zeus;
		/// <summary>
		/// Row that animateCloudRowAddition slides next; StartGame points it at cloudRow1 and
		/// MoveToNextCloudRow moves it on to cloudRow2, cloudRow3 and cloudRow4.
		/// </summary>
		private GameObject m_raisedCloudRow;
		/// <summary>
		/// Both positions are computed in Start; moveZeusToView recomputes the down position the
		/// same way before the completion sequence.
		/// </summary>
		private Vector3 m_zeusDownPostion;
		private Vector3 m_zeusUpPosition;
		public tk2dSprite m_lightiningSprite;


		/// <summary>
		/// Light rays spawned by animateCloudGlare, destroyed together by
		/// removeLightBeamsFromScreen.
		/// </summary>
		private List<GameObject> m_lightRays;

		private bool m_isFinalCloud= false;
		private CloudRow[] m_cloudRows= new CloudRow[NUMBER_OF_CLOUD_ROWS];
		/// <summary>
		/// Cleared on every accepted pick and set again only when the next row finishes moving in,
		/// so extra taps during animations are ignored.
		/// </summary>
		private bool m_canSelectCloud= true;

		/// <summary>
		/// Consumed from index 0 on each winning pick.
		/// </summary>
		List<BonusResultEntry> m_bonusResults= new List<BonusResultEntry>();

		/// <summary>
		/// Target total; m_displayedScoreProp trails it while the tween runs.
		/// </summary>
		private int m_scoreAmount;
		private int m_displayedScoreProp;
		private Screen m_screen;

		/// <summary>
		/// Index of the row currently accepting picks; it also bounds which rows the loss animation
		/// drops.
		/// </summary>
		private int m_currentCloudRowIndex;

		/// <summary>
		/// Requests results for NUMBER_OF_CLOUD_ROWS rows using the inherited
		/// LOWEST_BONUS_DENOMINATOR, replacing the empty default list.
		/// </summary>
		public override void StartBonus(int scoreAmount, Action onBonusEnd){
			LimitedLengthBonusResultsGeneratorWithCompletionReward bonusGenerator= new LimitedLengthBonusResultsGeneratorWithCompletionReward();
			m_bonusResults= bonusGenerator.GenerateBonusResults(scoreAmount, NUMBER_OF_CLOUD_ROWS, LOWEST_BONUS_DENOMINATOR);


			OnBonusEnd= onBonusEnd;
		}

		/// <summary>
		/// Go animates this property by its name string in addToScore, so renaming it breaks the
		/// score tween; each set rewrites the visible text.
		/// </summary>
		public int displayedScoreProp{
			get{
				return m_displayedScoreProp;
			}
			set{//displayed score prop for Go tween
				m_displayedScoreProp= value;
				scoreText.text= Tools.getNumericFormatString(value);
			}
		}


		void Start () {
			SoundManager.sharedManager().crossInBackgroundMusic(backgroundMusic);
			
			m_screen= GetComponent<Screen>();
			
			// Rows come back in hierarchy order, and index 0 is treated as the first row the
			// player sees.
			m_cloudRows = GetComponentsInChildren<CloudRow>();
			foreach(CloudRow cloudRow in m_cloudRows){
				cloudRow.onCloudSelect+= onCloudRowSelected;
			}
			
			m_lightRays= new List<GameObject>();
			m_zeus= zeusObject.GetComponent<Zeus>();

			
			// Gives the text bar the score bar's depth so both sit on the same z plane.
			textBar.transform.position= new Vector3(textBar.transform.position.x, textBar.transform.position.y, scoreBar.gameObject.transform.position.z);
			// Top centre of the viewport in world space, the reference for both Zeus positions.
			Vector3 initCamPos = Camera.main.ViewportToWorldPoint(new Vector3(0.5f,1f,0f));
			float zeusHeight = m_zeus.zeusSprite.GetBounds().extents.y * 2;
			// Keeps Zeus's current y and centres him horizontally, 10 units lower on z than the
			// text bar.
			m_zeusUpPosition = new Vector3(initCamPos.x, m_zeus.transform.position.y, textBar.gameObject.transform.position.z - 10); 
			m_zeus.transform.position = m_zeusUpPosition;
			// Bounds extents are half sizes, so doubling gives the full height: a top edge at y=5
			// with extents.y=1.5 puts Zeus at y=2.
			m_zeusDownPostion= new Vector3(initCamPos.x, initCamPos.y-zeusHeight, m_zeus.transform.position.z);
			m_isFinalCloud = false;
			
			// The first row stays unclickable until the intro coroutine enables it.
			m_cloudRows[0].Disable();
			// Started by name, so the string must match the coroutine's method name.
			StartCoroutine("animateZeusStartingBonus");
		}

		/// <summary>
		/// Animates the cloud selection.
		/// </summary>
		/// <param name="cloudRow">Cloud row.</param>
		/// <param name="isWinningCloud">Whether the selected cloud wins.</param>
		private void animateCloudSelection(CloudRow cloudRow, bool isWinningCloud, Action OnEnd){
			Cloud selectedCloud= cloudRow.GetSelectedCloud();
			// A win calls OnEnd at once without waiting for the glare; a loss runs the lightning
			// and endGame side by side, and endGame calls OnEnd only after 5 seconds.
			if(isWinningCloud){
				StartCoroutine("animateCloudGlare", selectedCloud);
				
				foreach(Cloud cloud in cloudRow.getAllClouds()){
					if(cloud != selectedCloud){
						animateCloudDescendingMovement(cloud);
					}
					
				}
				OnEnd();
			}else{
				StartCoroutine("animateLightningOnCloud", selectedCloud);
				StartCoroutine("endGame", OnEnd);
			}
		}
		
		/// <summary>
		/// Timeline: Zeus drops, laughs after 1 s, rises after another 1 s, the flash starts 1 s
		/// later, and row 0 is enabled 2 s after that.
		/// </summary>
		private IEnumerator animateZeusStartingBonus(){
			moveZeusDown();
			yield return new WaitForSeconds(1f);
			SoundManager.sharedManager().playEffect(zeusLaugh);
			yield return new WaitForSeconds(1f);
			moveZeusUp();
			yield return new WaitForSeconds(1f);
			StartCoroutine(flashFirstCloudRow());
			yield return new WaitForSeconds(2f);
			m_cloudRows[0].Enable();
		}

		private void moveZeusDown(){
			Go.to(m_zeus.transform, 2f, new GoTweenConfig().setEaseType(GoEaseType.ExpoOut).position(m_zeusDownPostion));
		}

		private void moveZeusUp(){
			Go.to(m_zeus.transform, 3f, new GoTweenConfig().setEaseType(GoEaseType.ExpoIn).position(m_zeusUpPosition));

		}

		private void StartGame(){
			// Reads the row before the index is reset; at this point the index still holds its
			// default 0.
			CloudRow activeCloudRow= m_cloudRows[m_currentCloudRowIndex];
			m_raisedCloudRow= cloudRow1;
			m_currentCloudRowIndex= 0;
			activeCloudRow.ShowSelected(false);
			activeCloudRow.Enable();
		}

		private IEnumerator animateCloudGlare(Cloud cloud){
			SoundManager.sharedManager().playEffect(holyWin);
			GameObject lightRay= ResourceManager.sharedManager.LoadPrefab("lightRay", resourceRequestTag);
			var instance= (GameObject)Instantiate(lightRay);
			m_lightRays.Add(instance);
			instance.transform.position= cloud.gameObject.transform.position;
			// Keeps the cloud's x and y but offsets z by 0.85 from the cloud.
			instance.transform.position= new Vector3(instance.transform.position.x, instance.transform.position.y, cloud.gameObject.transform.position.z+0.85f);
			
			yield return new WaitForSeconds(1f);
		}
		
		private IEnumerator endGame(Action onEnd){
			// Waits 5 s so the lightning sequence can play out before the screen closes.
			yield return new WaitForSeconds(5f);
			m_screen.Close();
			onEnd();
		}
		
		private IEnumerator animateLightningOnCloud(Cloud cloud){
			yield return new WaitForSeconds(0.5f);
			// Saved so the lightning sprite can be moved back after each flash.
			Vector3 lightiningPosition= m_lightiningSprite.gameObject.transform.position;
			m_lightiningSprite.transform.position = cloud.gameObject.transform.position;
			GameObject particleObject= ResourceManager.sharedManager.LoadPrefab("cloudElectricity", resourceRequestTag);
			var instance= (GameObject)Instantiate(particleObject);
			instance.transform.position= cloud.gameObject.transform.position;
			instance.transform.parent = cloud.transform;
			instance.particleSystem.Play();
			SoundManager.sharedManager().playEffect(lightningStrike);
			yield return new WaitForSeconds(0.2f);
			SoundManager.sharedManager().playEffect(electricShock);
			m_lightiningSprite.transform.position = lightiningPosition;
			yield return new WaitForSeconds(0.1f);
			// Moving the sprite away and back produces a second flash.
			m_lightiningSprite.transform.position = cloud.gameObject.transform.position;
			SoundManager.sharedManager().playEffect(lightningStrike);
			yield return new WaitForSeconds(0.2f);
			
			SoundManager.sharedManager().playEffect(zeusLaugh);
			m_lightiningSprite.transform.position = lightiningPosition;
			
			// Zeus is destroyed only on this losing path, which never reaches the completion code
			// that uses m_zeus.
			GameObject.Destroy(m_zeus.gameObject);
			yield return new WaitForSeconds(1.5f);
			animateCloudDescendingMovement(cloud);
			yield return new WaitForSeconds(0.2f);
			removeLightBeamsFromScreen();
			// The <= includes the current row, so every other cloud picked so far drops, as well
			// as the rest of the current row.
			for (int i = 0; i <= m_currentCloudRowIndex; i++) {
				var rowClouds= m_cloudRows[i].getAllClouds();
				for(int j=0;j<rowClouds.Length;++j){
					Cloud rowCloud= rowClouds[j];
					if(rowCloud != cloud){
						animateCloudDescendingMovement(rowCloud);
					}
				}
			}
		}
		
		private void removeLightBeamsFromScreen(){
			for (int i = 0; i < m_lightRays.Count; i++) {
				Destroy(m_lightRays[i]);
			}
		}

		/// <summary>
		/// Called after each winning pick; for example, finishing row index 1 raises cloudRow3 and
		/// advances the index to 2, while finishing index 3 starts the completion.
		/// </summary>
		private void MoveToNextCloudRow() {
			switch (m_currentCloudRowIndex) {
			case 0:
				m_raisedCloudRow = cloudRow2;
				moveTextAwayFromScreen();
				break;
			case 1:
				m_raisedCloudRow = cloudRow3;
				break;
			case 2:
				m_raisedCloudRow = cloudRow4;
				break;
			case 3:
				m_isFinalCloud = true;
				break;
			}
			if (!m_isFinalCloud) {
				m_currentCloudRowIndex++;
				animateCloudRowAddition();
			}
			else {
				// After four picks have removed their entries, this reads the entry now at the
				// front, so the generator must return more than four results.
				StartCoroutine("showBonusCompletion", (int) m_bonusResults[0].EntryValue);	
			}
		}

		private void moveTextAwayFromScreen(){
			// Triples the y coordinate over 3 s, for example from y=2 to y=6.
			Vector3 destination= new Vector3(textBar.transform.position.x, textBar.transform.position.y*3, textBar.transform.position.z);
			GoTweenConfig config= new GoTweenConfig();
			config.setEaseType(GoEaseType.Linear);
			config.addTweenProperty(new PositionTweenProperty(destination));
			Go.to(textBar.transform, 3, config);
		}
		
		private void animateCloudRowAddition(){
			// Slides the row to cloudRow1's x and z while keeping its own y; the completion
			// callback then enables the row at the new index.
			Vector3 destination= new Vector3(cloudRow1.transform.position.x, m_raisedCloudRow.transform.position.y, cloudRow1.transform.position.z);
			GoTweenConfig config= new GoTweenConfig();
			config.setEaseType(GoEaseType.CubicOut);
			config.addTweenProperty(new PositionTweenProperty(destination));
			Go.to(m_raisedCloudRow.transform, 2.5f, config, 
			                             (GoTween tween)=>{
				onCloudRowMovementEnd();
			});
		}

		private void animateCloudDescendingMovement(Cloud cloud){
			// Target y is the bottom of the viewport minus the cloud's full height, so the cloud
			// moves below the visible area.
			Vector3 destination= new Vector3(cloud.gameObject.transform.position.x, Camera.main.ViewportToWorldPoint(new Vector3(0.5f,0f,0f)).y-cloud.cloudSprite.GetBounds().extents.y*2, cloud.gameObject.transform.position.z);
			GoTweenConfig config= new GoTweenConfig();
			config.setEaseType(GoEaseType.ExpoInOut);
            config.addTweenProperty(new PositionTweenProperty(destination));
            Go.to(cloud.transform, 1f, config, (tween)=>{});
		}

		private void onCloudRowMovementEnd() {
			// Guards against an index beyond the rows found in Start.
			if(m_currentCloudRowIndex < m_cloudRows.Length){
				m_cloudRows[m_currentCloudRowIndex].ShowSelected(false);
				m_cloudRows[m_currentCloudRowIndex].Enable();
				m_canSelectCloud= true;
			}
		}
		
		/// <summary>
		/// Every row reports here. The row disabled is the one at the current index, not
		/// necessarily the row that fired the event.
		/// </summary>
		private void onCloudRowSelected(CloudRow cloudRow){
			
			if(m_bonusResults.Count > 0){
				if(!m_canSelectCloud){//last cloud purposely is not disabled so that player doesn't see win category
					return;
				}

				m_cloudRows[m_currentCloudRowIndex].Disable();
				m_canSelectCloud= false;
				BonusResultEntry bonusResultEntry= m_bonusResults[0];
				m_bonusResults.RemoveAt(0);
				

				// The value is shown on the row and added to the score before the winning
				// animation starts.
				cloudRow.Display((int) bonusResultEntry.EntryValue);
				addToScore((int) bonusResultEntry.EntryValue);
				animateCloudSelection(cloudRow, true, ()=>{
					MoveToNextCloudRow();
				});
			}else{
				if(!m_canSelectCloud){//last cloud purposely is not disabled so that player doesn't see win category = 0
					return;
				}
				m_canSelectCloud= false;

				animateCloudSelection(cloudRow, false, ()=>{ EndGame();});
			}
		}
		
		/// <summary>
		/// The three bursts are created up front and placed only after Zeus and the score bar have
		/// moved, about 6 s in.
		/// </summary>
		private IEnumerator showBonusCompletion(int addedAmount) {
			GameObject lightningBurstResource= ResourceManager.sharedManager.LoadPrefab("SparklesOnLightningHit", resourceRequestTag);
			var lightningBurst1= (GameObject)Instantiate(lightningBurstResource);
			var lightningBurst2= (GameObject)Instantiate(lightningBurstResource);
			var lightningBurst3= (GameObject)Instantiate(lightningBurstResource);

			yield return new WaitForSeconds(2f);
			SoundManager.sharedManager().playEffect(zeusAppearance);
			// For example, 10 becomes 3, 3, 4; the lightning strikes add these one by one to the
			// number currently shown.
			List<int> parts= devideScoreTo(3, addedAmount);
			moveElementsFromScreen();
			moveZeusToView();

			yield return new WaitForSeconds(2f);
			SoundManager.sharedManager().playEffect(zeusLaugh);
			yield return new WaitForSeconds(2f);
			moveScoreToCenter();
			yield return new WaitForSeconds(2f);
			// Bursts go at the score bar's centre and half of Zeus's width to either side of it.
			lightningBurst1.transform.position= new Vector3(scoreBar.gameObject.transform.position.x+m_zeus.zeusSprite.GetBounds().extents.x,
			                                                scoreBar.gameObject.transform.position.y, scoreBar.gameObject.transform.position.z);
			lightningBurst2.transform.position= new Vector3(scoreBar.gameObject.transform.position.x-m_zeus.zeusSprite.GetBounds().extents.x,
			                                                scoreBar.gameObject.transform.position.y, scoreBar.gameObject.transform.position.z);
			lightningBurst3.transform.position= scoreBar.gameObject.transform.position;

			strikeScoreWithLightnings(0.1f);
			lightningBurst1.particleSystem.Play();
			scoreText.text= (int.Parse(scoreText.text)+parts[0]).ToString();
			SoundManager.sharedManager().playEffect(lightningStrike);

			yield return new WaitForSeconds(0.2f);
			lightningBurst2.particleSystem.Play();
			scoreText.text= (int.Parse(scoreText.text)+parts[1]).ToString();
			SoundManager.sharedManager().playEffect(lightningStrike);
			
			yield return new WaitForSeconds(0.2f);
			lightningBurst3.particleSystem.Play();
			scoreText.text= (int.Parse(scoreText.text)+parts[2]).ToString();
			SoundManager.sharedManager().playEffect(lightningStrike);
			yield return new WaitForSeconds(3f);
			Destroy(lightningBurst1.gameObject);
			Destroy(lightningBurst2.gameObject);
			Destroy(lightningBurst3.gameObject);
			// Closes the screen before EndGame stops the music and reports the end.
			m_screen.Close();
			EndGame();
		}

		private void moveZeusToView(){
			Vector3 initCamPos = Camera.main.ViewportToWorldPoint(new Vector3(0.5f,1f,0f));
			float zeusHeight = m_zeus.zeusSprite.GetBounds().extents.y * 2;
			m_zeusDownPostion= new Vector3(initCamPos.x, initCamPos.y-zeusHeight, m_zeus.transform.position.z);
			
			GoTweenConfig config= new GoTweenConfig();
			config.setEaseType(GoEaseType.CubicOut);
			config.addTweenProperty(new PositionTweenProperty(m_zeusDownPostion));
			Go.to(m_zeus.transform, 4f, config);
		}

		private void moveScoreToCenter(){
			Vector3 destination= Camera.main.ViewportToWorldPoint(new Vector3(0.5f,0.5f,0f));
			// For example, with Zeus down at y=2, a lightning half-height of 1.5 and a Zeus
			// half-height of 1, the bar goes to 2 - 3 - 1 = -2, centred horizontally.
			Vector3 pos= new Vector3(destination.x, m_zeusDownPostion.y - m_zeus.lightning1.GetBounds().extents.y*2- m_zeus.zeusSprite.GetBounds().extents.y, scoreBar.transform.position.z);
			GoTweenConfig config= new GoTweenConfig();
			config.setEaseType(GoEaseType.Linear);
			config.addTweenProperty(new PositionTweenProperty(pos));
			Go.to(scoreBar.transform, 1f, config);
		}
		
		private void strikeScoreWithLightnings(float timeBetweenLightning){
			m_zeus.StrikeWithLightnings(timeBetweenLightning);
		}

		private void addToScore(int score){
			m_scoreAmount += score;
			// Kills any running score tween so a new one starts from the current displayed value
			// instead of competing with the old one.
			Go.killAllTweensWithTarget(this);
			Go.to(this, 1f, new GoTweenConfig().setEaseType(GoEaseType.ExpoInOut).intProp("displayedScoreProp", this.m_scoreAmount),
			                             (GoTween tween)=>{
				// Sets the field directly, bypassing the setter, so the text is not rewritten
				// here.
				m_displayedScoreProp= m_scoreAmount;
			});
		}
		
		private void moveElementsFromScreen(){
			removeLightBeamsFromScreen();
			foreach(CloudRow cloudRow in m_cloudRows){
				// Relies on every row having a selected cloud, which holds after four winning
				// picks.
				animateCloudDescendingMovement(cloudRow.GetSelectedCloud());
			}
		}
		
		/// <summary>
		/// Devides the score to.
		/// </summary>
		/// <returns>List of divided dividedScores</returns>
		/// <param name="numberOfParts">Number of parts.</param>
		/// <param name="score">Score.</param>
		private List<int> devideScoreTo(int numberOfParts, int score){
			int partScore= score / numberOfParts;
			List<int> dividedScores= new List<int>();
			
			if(score%numberOfParts == 0){
				for (int i = 0; i < numberOfParts; i++) {
					dividedScores.Add(partScore);
				}
			}else{
				for (int i = 0; i < numberOfParts; i++) {
					if(i == numberOfParts-1){
						dividedScores.Add(score-i*partScore);
					}else{
						dividedScores.Add(partScore);
					}
				}
			}
			
			return dividedScores;
		}
		
		private void EndGame(){
			// Fades out the music crossed in by Start before notifying the caller.
			SoundManager.sharedManager().crossOutBackgroundMusic();
			OnBonusEnd();
		}
		
		/// <summary>
		/// Three 0.2 s on/off blinks, about 1.2 s in all, then StartGame enables the first row.
		/// </summary>
		private IEnumerator flashFirstCloudRow() {
			m_cloudRows[0].ShowSelected(true);
			yield return new WaitForSeconds(0.2f);
			m_cloudRows[0].ShowSelected(false);
			
			yield return new WaitForSeconds(0.2f);
			m_cloudRows[0].ShowSelected(true);
			yield return new WaitForSeconds(0.2f);
			m_cloudRows[0].ShowSelected(false);
			
			yield return new WaitForSeconds(0.2f);
			m_cloudRows[0].ShowSelected(true);
			yield return new WaitForSeconds(0.2f);
			m_cloudRows[0].ShowSelected(false);
			StartGame();
			yield return null;
		}
	}
}
