/*
 * Moves a set of scene objects between three layout states (Normal, Betting, Wheel) with DOTween
 * animations. Init records the state as Normal and snapshots each object's local position, scale
 * and rotation, which later restores rely on, so Init must run before any move. MoveObjectToState
 * ignores a request for the current state; otherwise each object looks up its entry for the new
 * state and tweens to that entry's reference transform or back to its snapshot.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CasinoGames
{
    [System.Serializable]
    public class PositionChangeData
    {
        public const float ANIMATION_TIME = 0.3f;

        PositionState _positionState;

        public List<ObjectStateData> objectStateData;

        public enum PositionState
        {
            Normal,
            Betting,
            Wheel
        }

        public void Init()
        {
            // Only the recorded state is reset here; no object is moved.
            _positionState = PositionState.Normal;

            if(objectStateData!=null && objectStateData.Count>0)
            {
                for(int i=0;i<objectStateData.Count;i++)
                {
                    objectStateData[i].Init();
                }
            }
        }

        public PositionState GetPositionState()
        {
            return _positionState;
        }

        public void MoveObjectToState(PositionState state)
        {
            if(_positionState!=state)
            {
                _positionState = state;
                if (objectStateData != null && objectStateData.Count > 0)
                {
                    for (int i = 0; i < objectStateData.Count; i++)
                    {
                        objectStateData[i].MoveToState(state);
                    }
                }
            }
        }

        [System.Serializable]
        public class ObjectStateData
        {
            public Transform objTransform;
            public bool isAvoidActiveStatusChange;
            public List<ObjectPositionData> objectTransformData;

            [HideInInspector]
            public Vector3 originalLocalPosition;
            [HideInInspector]
            public Vector3 originalLocalScale;
            [HideInInspector]
            public Quaternion originalLocalRotation;

            public void Init()
            {
                if(objTransform!=null)
                {

                    originalLocalPosition = objTransform.localPosition;
                    originalLocalScale = objTransform.localScale;
                    originalLocalRotation = objTransform.localRotation;

                }
            }

            public void MoveToState(PositionState state)
            {
                // Only the first entry matching the state is applied; an object with no entry for
                // it stays where it is.
                for(int i=0;i<objectTransformData.Count;i++)
                {
                    if(objectTransformData[i].state == state)
                    {
                        // Ends any running tweens, jumping them to their end values, so an earlier
                        // move cannot keep animating against this one.
                        objTransform.DOKill(true);
                        // Returning to the snapshot takes priority over a reference transform;
                        // with neither, the object is not moved, but its active state can still
                        // change.
                        if(objectTransformData[i].isKeepInOriginalState)
                        {
                            objTransform.DOLocalMove(originalLocalPosition, ANIMATION_TIME);
                            objTransform.DOScale(originalLocalScale, ANIMATION_TIME);
                            objTransform.DOLocalRotateQuaternion(originalLocalRotation, ANIMATION_TIME);
                        }
                        else if(objectTransformData[i].refPosition!=null)
                        {

                            objTransform.DOLocalMove(objectTransformData[i].refPosition.localPosition, ANIMATION_TIME);
                            objTransform.DOScale(objectTransformData[i].refPosition.localScale, ANIMATION_TIME);
                            objTransform.DOLocalRotateQuaternion(objectTransformData[i].refPosition.localRotation, ANIMATION_TIME);
                        }

                        // Objects flagged this way keep their current active state in every
                        // layout.
                        if(isAvoidActiveStatusChange == true)
                        {
                            break;
                        }
                        objTransform.gameObject.SetActive(objectTransformData[i].isActive);
                        break;
                    }
                }
            } 
        }

        [System.Serializable]
        public class ObjectPositionData
        {
            public PositionState state;
            public Transform refPosition;
            /// <summary>
            /// Active state set on entering this layout unless the owning object avoids
            /// active-status changes.
            /// </summary>
            public bool isActive;
            public bool isKeepInOriginalState;
        }
   }
}
