/*
 * Draws paylines over a reel grid and tracks their animations. showLine builds one point per
 * column from the line definition, adds a border point past each outer column, shifts them in
 * depth and hands them to LineDrawer. The drawer returns a FireLineMovement, which is kept for
 * finishing and clearing. Each end event from the drawer increments a counter, and
 * onAnimationComplete fires when that count equals the number of lines shown. showLineWithSquares
 * instead outlines each winning symbol, clipped to its reel's viewport, and can join the symbols
 * with straight lines. clearLine destroys both kinds of drawing. Two coroutine helpers, run on a
 * caller's MonoBehaviour, trigger a coin-fall animation and blink the pay table.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Vectrosity;
using MelriRia;

public class LineAnimator
{
        public delegate void lineShownCallback(LineWinData lineWin);
        /// <summary>
        /// Raised by showLine and showLineWithSquares without a null check, so a subscriber must be
        /// attached before either is called.
        /// </summary>
        public event lineShownCallback onLineShown;
        public event AnimationComplete onAnimationComplete;

        private LineDefinitions m_LineDefinitions;
        private LineDrawer m_LineDrawer;

        private List<VectorLine> m_SquaresLines = new List<VectorLine>();
        /// <summary>
        /// Holds one entry per animated line since the last clearLine. Its count is the target the
        /// completion counter must reach.
        /// </summary>
        private List<FireLineMovement> m_FireLinesObjects = new List<FireLineMovement>();

        private int m_AnimationsCompleted;
        /// <summary>
        /// Shift toward the camera (negative z) applied to squares and connecting lines.
        /// </summary>
        private readonly int m_SquaresZOffset = 2;
        /// <summary>
        /// Lowered by 0.001 before each animated line, so lines from one showAllLines call sit at
        /// slightly different depths. showAllLines resets it to zero.
        /// </summary>
        private float m_SquareZOffsetCounter;

        public const float LINE_ANIMATION_DURATION = 0.7f;
        public const float AUTO_SPIN_LINE_ANIMATION_DURATION = 0.5f;

        /// <summary>
        /// Computed once, when the class is first used. It uses integer division of the screen
        /// width, so a 1080 px width gives 21.
        /// </summary>
        public static readonly float k_LineWidth = UnityEngine.Screen.width / 50;

        public bool f_isDuringLineAnimation;
        private ReelSystem m_ReelsSystem;
        private bool m_IsWithSound;
        private MachineTableDimensions m_MachineDim;

        public LineAnimator(ReelSystem reelSystem, MachineSettings machineSettings)
        {
            m_ReelsSystem = reelSystem;
            m_LineDefinitions = new LineDefinitions(machineSettings.MACHINE_TABLE_TYPE);
            m_LineDrawer = new LineDrawer(machineSettings.MACHINE_TAG);

            // Every finished line animation from the drawer is counted through
            // onAnimationCompletion.
            m_LineDrawer.onLineAnimationEndEvent += onAnimationCompletion;

            m_AnimationsCompleted = 0;

            f_isDuringLineAnimation = false;
            m_MachineDim = machineSettings.GetMachineTableDimensions();
        }

        public void showLine(LineWinData lineWin, float duration)
        {
            startLineAnimation(lineWin.winningLine, lineWin.winningSymbols, duration);
            onLineShown(lineWin);
	    }

        public void showAllLines(List<LineWinData> i_WinningLines, float duration)
        {
            m_SquareZOffsetCounter = 0;
            foreach (LineWinData lineWin in i_WinningLines)
            {
                showLine(lineWin, duration);
            }
	    }

        public void clearLine()
        {
            foreach (FireLineMovement l in m_FireLinesObjects)
            {
                if (l != null)
                {
                    l.Destroy();
                }
            }

            m_FireLinesObjects.Clear();
            m_AnimationsCompleted = 0;
            f_isDuringLineAnimation = false;
            
            VectorLine.Destroy(m_SquaresLines);
            m_SquaresLines.Clear();
        }

        public void showLineWithSquares(LineWinData i_WinLine)
        {
            showLineWithSquares(i_WinLine, true);
        }

        public void showLineWithSquares(LineWinData i_WinLine, bool connectSquares)
        {
            List<UnityEngine.Vector2> lineData = i_WinLine.winningSymbols;

            Color color = m_LineDefinitions.m_LineColors[i_WinLine.winningLine];

            float lineWidth = GetLineWidth(); 

            for (int i = 0; i < lineData.Count; i++)
            {
                var	reel = m_ReelsSystem.reelsList[(int)lineData[i].x];
                var	symbol = reel.symbolList[(int)lineData[i].y];

                Bounds bounds = reel.getViewportBounds();
                Vector3 symbolPosition = symbol.getSymbolPosition();

                Vector2 symbolSize = new Vector2(reel.getSymbolWidth(), reel.getSymbolHeight());

                // This is the symbol's upper-left corner. Example: a centre y of 100 and a height
                // of 80 give a y of 140; with a viewport centre of 90 and extents of 40, the top
                // is 130, so the y below is clamped to 130.
                Vector3 upperPoint = new Vector3(symbolPosition.x - symbolSize.x / 2, symbolPosition.y + (symbolSize.y / 2), symbolPosition.z - m_SquaresZOffset);

                float topBorderOffset = bounds.center.y + bounds.extents.y;
 
              
                if (topBorderOffset < upperPoint.y)
                {
                    upperPoint.Set(upperPoint.x, topBorderOffset, upperPoint.z);
                }

                float bottomBorderOffset = bounds.center.y - bounds.extents.y;
                // This is the lower-right corner, clamped to the viewport bottom in the same way
                // as the upper corner.
                Vector3 lowerPoint = new Vector3(symbolPosition.x + symbolSize.x / 2, symbolPosition.y - symbolSize.y / 2, symbolPosition.z - m_SquaresZOffset);
               
                if (lowerPoint.y < bottomBorderOffset)
                {
                    lowerPoint.Set(lowerPoint.x, bottomBorderOffset, lowerPoint.z);
                }

                // The last argument is the inverse of connectSquares. A null result adds nothing
                // to the list.
                VectorLine l = m_LineDrawer.DrawSquare(upperPoint, lowerPoint, color, lineWidth, connectSquares == false);
			    
                if (l != null)
			    {
                    // Moves the square a further m_SquaresZOffset toward the camera, on top of the
                    // offset already in its points.
                    l.vectorObject.transform.position += new Vector3(0, 0, -m_SquaresZOffset);

                    m_SquaresLines.Add(l);
			    } 
		    }

			if (connectSquares) {
				connectLines (lineData, i_WinLine.winningLine, color, lineWidth);
			}
            onLineShown(i_WinLine);
	    }

		/// <summary>
		/// Joins the winning symbols in three parts: a stub from left of the first symbol to its
		/// left edge, a segment from each symbol's right edge to the next one's left edge, and a
		/// tail from the last winner across the payline's remaining columns to past the right edge.
		/// </summary>
		private void connectLines (List<Vector2> lineData, int lineIndex, Color color,float lineWidth)
		{
			Vector3 [] points = new Vector3[2];
			Vector3 first, second;
			Vector2 symbolSize = new Vector2(m_ReelsSystem.symbolWidth, m_ReelsSystem.symbolHeight);

			first = m_ReelsSystem.reelsList [(int)lineData [0].x].symbolList [(int)lineData [0].y].sprite.transform.position;
			second = first;
			// 20 units beyond the half width, the same margin startLineAnimation uses for its
			// border points.
			float leftBorder = first.x - (m_ReelsSystem.symbolWidth / 2 + 20);
			points[0] = new Vector3(leftBorder, first.y, first.z);
			points[1] = new Vector3(first.x - symbolSize.x/2,first.y, first.z);

			m_SquaresLines.Add(m_LineDrawer.DrawLine(points, color, lineWidth));
		    
			for (int i = 0; i < lineData.Count - 1; ++i)
			{
				first = m_ReelsSystem.reelsList [(int)lineData [i].x].symbolList [(int)lineData [i].y].sprite.transform.position;
				second = m_ReelsSystem.reelsList [(int)lineData [i + 1].x].symbolList [(int)lineData [i+1].y].sprite.transform.position;
				
				points[0].Set(first.x + symbolSize.x/2 , first.y, first.z);
				points[1].Set(second.x - symbolSize.x/2,second.y, second.z);

				points[0].z -= m_SquaresZOffset;
				points[1].z -= m_SquaresZOffset;

				m_SquaresLines.Add(m_LineDrawer.DrawLine(points, color, lineWidth));
			}

			// After the loop, second holds the last winner's position. Example: with 5 columns and
			// 3 winners, missingColumns is 2, startingIndex is 3 and totalPoints is 4. The tail
			// becomes the right edge of winner 3, then column 3, column 4 and the right border.
			int missingColumns = m_MachineDim.numOfColumns - (lineData.Count);
			int startingIndex = lineData.Count;

			// Just a clumsy hack to cope with the case of array-index out of range
			startingIndex = Mathf.Clamp(startingIndex, 0, m_MachineDim.numOfColumns - 1);

			// When all 5 columns win, startingIndex is clamped to 4 and totalPoints is 2. That
			// gives only the last winner's right edge and the border past column 4.
			int totalPoints = missingColumns + 2;
			List<Vector3> Points = new List<Vector3>();
			Vector2[] lineIndexes = m_LineDefinitions.lines[lineIndex];

			for(int j = 0; j < totalPoints; ++j)
			{
				first = m_ReelsSystem.reelsList[(int)lineIndexes[startingIndex].x].symbolList[(int)lineIndexes[startingIndex].y].sprite.transform.position;

				if (j == 0){
					Points.Add(new Vector3(second.x + symbolSize.x/2, second.y, second.z - 3));
				} else if (j == totalPoints - 1){
					float rightBorder = first.x + (m_ReelsSystem.symbolWidth / 2 + 20);
					Points.Add(new Vector3(rightBorder, first.y, first.z - 3));
				} else {
					if (missingColumns == 0){
						first = second;
					}
					first.z -= 3;
					Points.Add(first);

					if (j < totalPoints - 2) {
						startingIndex++;
					}
				}
			}
			
			if (missingColumns == 3){
				// With three columns missing, the tail is the edge, columns 2, 3 and 4, then the
				// border. Index 1 (column 2) is dropped when columns 1 and 3 are two rows apart
				// and column 2 is on row 1. Index 2 (column 3) is dropped under the same test
				// shifted one column right.
				if (Math.Abs(lineIndexes[1].y - lineIndexes[3].y) == 2 && lineIndexes[2].y == 1){
					Points.RemoveAt(1);
				} else if (Math.Abs(lineIndexes[2].y - lineIndexes[4].y) == 2 && lineIndexes[3].y == 1){
					Points.RemoveAt(2);
				}
			} else if (missingColumns == 2) {
				// With two columns missing, the tail is the edge, columns 3 and 4, then the
				// border. Index 1 (column 3) is dropped under this row test.
				if (Math.Abs(lineData[2].y - lineIndexes[4].y) == 2 && lineIndexes[3].y == 1){
					Points.RemoveAt(1);
				}
			}

			m_SquaresLines.Add(m_LineDrawer.DrawLine(Points.ToArray(), color, lineWidth));
		}

		private float GetLineWidth() {
        return k_LineWidth;
		}

        private void startLineAnimation(int lineIndex, List<UnityEngine.Vector2> winningSymbols, float duration )
        {
            m_SquareZOffsetCounter -= 0.001f;
			Color color = m_LineDefinitions.m_LineColors[lineIndex];
            // Animated lines use the same color table as the squares, but at 80% opacity.
            color.a = 0.8f;
            float lineWidth = GetLineWidth();
            UnityEngine.Vector2[] listOfPoint = m_LineDefinitions.lines[lineIndex];

            // One slot per column plus a lead-in point and a lead-out point. With 5 columns that
            // makes 7 points, where indices 0 and 6 are the borders.
            var points = new Vector3[m_MachineDim.numOfColumns + 2];

            for (int i = 0; i < m_MachineDim.numOfColumns; ++i)
            {
                points[i + 1] = m_ReelsSystem.reelsList[(int)listOfPoint[i].x].symbolList[(int)listOfPoint[i].y].sprite.transform.position;            
            }

            int leftIndex = 0;
            int rightIndex = m_MachineDim.numOfColumns + 1;

            float leftBorder = points[leftIndex + 1].x - (m_ReelsSystem.symbolWidth / 2 + 20);
            float rightBorder = points[rightIndex - 1].x + (m_ReelsSystem.symbolWidth / 2 + 20);

            points[leftIndex] = new Vector3(leftBorder, points[leftIndex + 1].y, points[leftIndex + 1].z);
            points[rightIndex] = new Vector3(rightBorder, points[rightIndex - 1].y, points[rightIndex - 1].z);
            
            for (int i = 0; i < points.Length; ++i) {
                // The counter is negative, so later lines shift less. The first line moves by
                // 1.999 and the second by 1.998, which puts it 0.001 farther from the camera.
                points[i].z -= m_SquaresZOffset + m_SquareZOffsetCounter;
            }

            m_FireLinesObjects.Add(m_LineDrawer.startLineAnimation (points, color, duration));

            // Cleared by clearLine, or once every shown animation has reported completion.
            f_isDuringLineAnimation = true;
        }

        /// <summary>
        /// Fires onAnimationComplete once every animation shown since the last clearLine has
        /// reported in; clearLine resets the count.
        /// </summary>
        private void onAnimationCompletion()
        {
            m_AnimationsCompleted++;
            if (m_AnimationsCompleted == m_FireLinesObjects.Count)
            {
                if (onAnimationComplete != null)
                {
                    onAnimationComplete();
                }
                f_isDuringLineAnimation = false;
            }
        }

        /// <summary>
        /// Asks the drawer to jump every line shown since the last clearLine to its end.
        /// </summary>
        public void finishLineAminationNow()
        {
            foreach (FireLineMovement p in m_FireLinesObjects)
            {
                m_LineDrawer.finishLineAnimationNow(p);
            }
        }

        public void ShootCoinsFromClassicMachine(float duration, MonoBehaviour caller, bool withSound)
        {
            // The flag is stored on the instance and read again when the coroutine stops the
            // audio. A second call before the first ends therefore changes whether the first one
            // stops its sound.
            m_IsWithSound = withSound;
            caller.StartCoroutine(coinFallCoroutine(duration));
        }

        private IEnumerator coinFallCoroutine(float duration)
        {
            // Looks up the scene object by name on every run.
            GameObject coin = GameObject.Find("coin_fall");
			Animator coinAnimator = coin.GetComponent<Animator>();
            AudioSource audio = coin.GetComponent<AudioSource>();
            
            string triggerAnimationName = "showCoins_";
            float sec = 0.0f;
            // Rounds the duration up to a fixed clip: 1.5 picks the 2 s trigger, 3 picks 4 s and 5
            // picks 6 s.
            if (duration <= 2)
            {
                triggerAnimationName += "2sec";
                sec = 2.0f;
            }
            else if (duration <= 4)
            {
                triggerAnimationName += "4sec";
                sec = 4.0f;
            }
            else
            {
                triggerAnimationName += "6sec";
                sec = 6.0f;
            }

			if (m_IsWithSound){
				audio.Play ();
			}

			coinAnimator.SetTrigger (triggerAnimationName);

            // Waits the length of the chosen clip, not the requested duration.
            yield return new WaitForSeconds(sec);
			if (m_IsWithSound)
			{
				audio.Stop ();
			}
        }

        public void BlinkPayTable(float duration, MonoBehaviour caller)
        {
            caller.StartCoroutine(payTableBlinkCoroutine(duration));
        }

        private IEnumerator payTableBlinkCoroutine(float duration)
        {
            GameObject payTableSprite = GameObject.Find("fg_pay_table");
            SpriteRenderer payTableRenderer = payTableSprite.GetComponent<SpriteRenderer>();

            // The cast truncates, so 2.9 gives two blinks of 1 s each, and anything under 1 gives
            // none.
            int numOfBlinks = (int)duration;
            float blinkDuration = 0.5f;                                               
            for (int i = 0; i < numOfBlinks; i++)
            {
                GoTweenConfig fadeOutConfig = new GoTweenConfig();
                fadeOutConfig.setEaseType(GoEaseType.Linear);                
                // Fades to transparent white, then back to opaque white, so the material color
                // ends up white whatever it was before.
                ColorTweenProperty transparentColor = new ColorTweenProperty("color", new Color(1, 1, 1, 0));
                fadeOutConfig.addTweenProperty(transparentColor);
                GoTween fadeOutTween = new GoTween(payTableRenderer.material, blinkDuration, fadeOutConfig);
                Go.addTween(fadeOutTween);
                yield return new WaitForSeconds(blinkDuration);

                GoTweenConfig fadeInConfig = new GoTweenConfig();
                fadeInConfig.setEaseType(GoEaseType.Linear);                
                ColorTweenProperty opaqueColor = new ColorTweenProperty("color", new Color(1, 1, 1, 1));
                fadeInConfig.addTweenProperty(opaqueColor);
                GoTween fadeInTween = new GoTween(payTableRenderer.material, blinkDuration, fadeInConfig);
                Go.addTween(fadeInTween);
                yield return new WaitForSeconds(blinkDuration);
            }
        }
}
