/*
 * Instantiates a calendar prefab under a container and returns the Calender component on its root.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CalenderPicker
{
    public static class CalenderSpawner
    {
        public static Calender SpawnCalender(GameObject calenderPrefab, Transform container) {
            return MonoBehaviour.Instantiate(calenderPrefab, container).GetComponent<Calender>();
        }
    }
}
