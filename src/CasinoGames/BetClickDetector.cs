/*
 * Turns mouse input over colliders tagged "Number" into bet callbacks and, optionally, hover
 * highlights. Init supplies the two callbacks and ToggleBetting gates all input. Each frame, a
 * left press on a Number collider starts a coroutine that fires the click callback at once and
 * then repeats it while the button is held and the cursor stays still. A right press fires the
 * other callback once. When isShowHighLightEffect is set, Start builds one BetHighLightData per
 * collider and a polling coroutine shows only the entry under the cursor; both paths hit-test
 * through CastRay.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;

namespace CasinoGames
{
    public class BetClickDetector : MonoBehaviour
    {

        /// <summary>
        /// Starts false, so no input is handled until ToggleBetting(true); turning it false also
        /// ends a running repeat loop in PlaceBetRoutine on its next pass.
        /// </summary>
        bool _isBettingEnabled;
        /// <summary>
        /// Screen position at the left press, handed to PlaceBetRoutine, which stops repeating as
        /// soon as the pointer differs from it.
        /// </summary>
        Vector2 _mouseDownPos;
        Action<string> _onClickOnNumber, _onLongPressOrRightClickOnNumber;
        bool _isLongPressed;
        const float LONG_PRESS_DURATION_FOR_UNDO = .5f;
        /// <summary>
        /// Read only in Start: when false, no highlight data is built and the polling coroutine
        /// never starts.
        /// </summary>
        public bool isShowHighLightEffect;

        /// <summary>
        /// Start appends one entry per grandchild of numberColliderData, after any entries already
        /// serialized here.
        /// </summary>
        [SerializeField] List<BetHighLightData> _highLightObjects = new List<BetHighLightData>();
        [SerializeField] Transform _betHighLightEffectParent;
        [SerializeField] Transform _circularBetsParent;
        [SerializeField] Transform numberColliderData;
        /// <summary>
        /// The running repeat-bet coroutine, kept so a new press or a release can stop it; it is
        /// set to null only when the loop exits on its own.
        /// </summary>
        IEnumerator _placeBetRoutine;

        private void Start()
        {
            if (!isShowHighLightEffect)
            {
                return;
            }
            for (int i = 0; i < numberColliderData.childCount; i++)
            {
                // Each child of numberColliderData is a group of Number colliders; a group whose
                // name contains "circle" in any case takes its highlight objects from
                // _circularBetsParent, other groups from _betHighLightEffectParent.
                bool m_isCircularBets = numberColliderData.GetChild(i).name.ToLower().Contains("circle");
                if (m_isCircularBets)
                {
                    for (int j = 0; j < numberColliderData.GetChild(i).childCount; j++)
                    {
                        // Collider names are the bet keys, and BetHighLightData looks its objects
                        // up by that name under the chosen parent.
                        _highLightObjects.Add(new BetHighLightData(numberColliderData.GetChild(i).GetChild(j).gameObject.name, _circularBetsParent, m_isCircularBets));
                    }
                }
                else
                {
                    for (int j = 0; j < numberColliderData.GetChild(i).childCount; j++)
                    {
                        _highLightObjects.Add(new BetHighLightData(numberColliderData.GetChild(i).GetChild(j).gameObject.name, _betHighLightEffectParent, m_isCircularBets));
                    }
                }
            }

            StartCoroutine(WaitAndShowHighLights());
        }

        private IEnumerator WaitAndShowHighLights()
        {
            // Polling waits 3 s before the first check, then samples the pointer every 0.2 s
            // rather than every frame.
            yield return new WaitForSeconds(3f);
            while (true)
            {
                yield return new WaitForSeconds(.2f);
                GameObject hitObject;
                if (CastRay(out hitObject) && hitObject.tag == "Number")
                {
                    // Everything is hidden first so at most one bet's objects stay visible; a
                    // Number collider with no matching entry leaves all hidden.
                    for (int i = 0; i < _highLightObjects.Count; i++)
                    {
                        _highLightObjects[i].ToggleObject(false);
                    }
                    // Matches the collider's GameObject name against each entry's number; if names
                    // repeat, the first entry wins.
                    BetHighLightData data = _highLightObjects.Where(x => x.number == hitObject.gameObject.name).FirstOrDefault();
                    if (data != null)
                    {
                        data.ToggleObject(true);
                    }
                }
                else
                {
                    for (int i = 0; i < _highLightObjects.Count; i++)
                    {
                        _highLightObjects[i].ToggleObject(false);
                    }
                }
            }
        }


        /// <summary>
        /// Until this is called, clicks are still detected but the null-conditional invocations do
        /// nothing.
        /// </summary>
        public void Init(Action<string> m_onClickOnNumber, Action<string> m_onLongPressOrRightClickOnNumber)
        {
            _onClickOnNumber = m_onClickOnNumber;
            _onLongPressOrRightClickOnNumber = m_onLongPressOrRightClickOnNumber;
        }

        public void ToggleBetting(bool m_isEnabled)
        {
            _isBettingEnabled = m_isEnabled;
        }

        void Update()
        {
            CheckInput();
        }

        /// <summary>
        /// Check for mouse click input into the game
        /// </summary>
        void CheckInput()
        {
            if (!_isBettingEnabled)
                return;

            // A left press on a Number collider places a bet immediately through PlaceBetRoutine;
            // a press anywhere else starts nothing.
            if (Input.GetMouseButtonDown(0))
            {
                _mouseDownPos = Input.mousePosition;
                GameObject hitObject;
                if (CastRay(out hitObject) && hitObject.tag == "Number")
                {
                    TogglePlaceBetRoutine(true, hitObject.name, _mouseDownPos);
                }
            }

            // Release stops any repeat loop, and the return skips the right-button check for this
            // frame. If press and release land in the same frame, one bet is still placed, because
            // StartCoroutine runs PlaceBetRoutine up to its first yield before this stop.
            if (Input.GetMouseButtonUp(0))
            {
                TogglePlaceBetRoutine(false, "", Vector2.one);
                return;
            }

            // A right press calls the second callback once, with no repeat.
            if (Input.GetMouseButtonDown(1))
            {
                GameObject hitObject;
                if (CastRay(out hitObject) && hitObject.tag == "Number")
                {
                    _onLongPressOrRightClickOnNumber?.Invoke(hitObject.name);
                }
            }
        }

        /// <summary>
        /// With isStart true, any running loop is replaced by a new one, so at most one repeat loop
        /// runs; with false it only stops the loop and ignores num and mousePos.
        /// </summary>
        void TogglePlaceBetRoutine(bool isStart, string num, Vector2 mousePos)
        {
            if (isStart)
            {
                if (_placeBetRoutine != null)
                {
                    StopCoroutine(_placeBetRoutine);
                }
                _placeBetRoutine = PlaceBetRoutine(num, mousePos);
                StartCoroutine(_placeBetRoutine);
            }
            else
            {
                if (_placeBetRoutine != null)
                {
                    StopCoroutine(_placeBetRoutine);
                }
            }
        }

        /// <summary>
        /// Example: holding still for 1 s gives calls at about 0, 0.5, 0.6, 0.7, 0.8, 0.9 and 1.0
        /// s. The position test is an exact comparison, so any pixel of movement ends the loop.
        /// </summary>
        IEnumerator PlaceBetRoutine(string num, Vector2 mousePos)
        {
            _onClickOnNumber?.Invoke(num);
            yield return new WaitForSeconds(0.5f);
            while (true)
            {
                if (!_isBettingEnabled || mousePos != (Vector2)Input.mousePosition)
                {
                    _placeBetRoutine = null;
                    break;
                }
                _onClickOnNumber?.Invoke(num);
                yield return new WaitForSeconds(0.1f);
            }
        }


        bool CastRay(out GameObject hitObject)
        {
            // Casts a ray from the main camera through the cursor and takes the first 2D collider
            // it meets, at unlimited distance; Camera.main must exist.
            RaycastHit2D m_hit = Physics2D.GetRayIntersection(Camera.main.ScreenPointToRay(Input.mousePosition), Mathf.Infinity);
            if (m_hit && m_hit.collider != null)
            {
                hitObject = m_hit.collider.gameObject;
                return true;
            }
            hitObject = null;
            return false;
        }
    }

    /// <summary>
    /// Holds the objects shown for one bet key; the constructor gathers them from a parent
    /// transform and leaves them hidden.
    /// </summary>
    [System.Serializable]
    public class BetHighLightData
    {
        public string number;
        public List<GameObject> associatedObjects = new List<GameObject>();
        public BetHighLightData(string m_number, Transform parentObj, bool m_isCircularBets)
        {
            number = m_number;
            // Transform.Find with a plain name searches direct children only, so the object named
            // exactly like the key is added when it is a direct child.
            if (parentObj.Find(number) != null)
            {
                associatedObjects.Add(parentObj.Find(number).gameObject);
            }

            // (for circular bets only) 1_30 etc.
            if (m_isCircularBets)
            {
                // Keys containing "s" get only the exact-name object. Other keys are split on '_',
                // and every child without "s" whose first '_' part is one of those numbers is
                // added. Example: key "1_30" adds a child "30_2", because 30 is in {1, 30}, and
                // adds a child "1_30" a second time after the exact-name match.
                if (!number.Contains("s"))
                {
                    string[] m_numbers = number.Split('_');
                    for (int i = 0; i < parentObj.childCount; i++)
                    {
                        if (!parentObj.GetChild(i).name.Contains("s"))
                        {
                            string[] m_associatedNumbers = parentObj.GetChild(i).name.Split('_');

                            if (m_numbers.Contains(m_associatedNumbers[0]))
                            {
                                associatedObjects.Add(parentObj.GetChild(i).gameObject);
                            }
                        }
                    }
                }
            }
            // (for normal bets only) 
            else
            {
                // A key with '_' adds one object per part by exact child name, so "4_5" adds
                // children "4" and "5". Each part must name a direct child, or .gameObject on the
                // null Find result throws.
                if (number.Contains("_"))// Check if there is `_`
                {
                    string[] m_numbers = number.Split('_');
                    for (int i = 0; i < m_numbers.Length; i++)
                    {
                        associatedObjects.Add(parentObj.transform.Find(m_numbers[i]).gameObject);
                    }
                }
            }
            // Starts hidden, so nothing shows until the polling coroutine selects this entry.
            ToggleObject(false);
        }

        public void ToggleObject(bool isShow)
        {
            for (int i = 0; i < associatedObjects.Count; i++)
            {
                associatedObjects[i].gameObject.SetActive(isShow);
            }
        }
    }
}
