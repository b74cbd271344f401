/*
 * Extension helpers: StartTimer runs an action once after a delay by starting a coroutine on the
 * given MonoBehaviour, and ChangeX and ChangeZ return a copy of a vector with one component
 * replaced.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

namespace Common
{
    public static class Tools
    {

        public static void StartTimer(this MonoBehaviour mono, float time, Action action)
        {
            mono.StartCoroutine(StartTimer(time, action));
        }

        /// <summary>
        /// The coroutine runs on the caller's component, so if its GameObject is deactivated or
        /// destroyed before the delay ends, the action is not invoked.
        /// </summary>
        private static IEnumerator StartTimer(float time, Action action)
        {
            yield return new WaitForSeconds(time);
            action.Invoke();
        }

        public static Vector3 ChangeX(this Vector3 vector, float x)
        {
            vector.x = x;
            return vector;
        }

        public static Vector3 ChangeZ(this Vector3 vector, float z)
        {
            vector.z = z;
            return vector;
        }
    }
}
