/*
 * Extension methods for GameObject. SendEvent activates an object and calls OnReceive on its
 * IReceiveMessage handlers through ExecuteEvents, or on its direct children if the object itself
 * has no handler. IsPlayerDistance tests how close the object is to the object tagged "Player".
 */
using UnityEngine;
using UnityEngine.EventSystems;



namespace UnityGame.App.Action
{
    public static class GameObjectExtension
    {
        public static void SendEvent(this GameObject go)
        {
            if (go == null)
            {
                return;
            }

            go?.SetActive(true);

            // Execute returns false when no active, enabled component implements IReceiveMessage;
            // the event data is null because the callback never reads it.
            bool isSend =ExecuteEvents.Execute<IReceiveMessage>(go, null, (target, ev) => target.OnReceive());

            if(!isSend)
            {
                // Only direct children are tried, each activated first so its handlers count as
                // active.
                for (int i = 0; i < go.transform.childCount; i++)
                {
                    go?.transform.GetChild(i).gameObject.SetActive(true);
                    
                    ExecuteEvents.Execute<IReceiveMessage>(go.transform.GetChild(i).gameObject, null, (target, ev) => target.OnReceive());
                }
            }
        }

        public static bool IsPlayerDistance(this GameObject go, float distance = 6f)
        {
            var player = GameObject.FindWithTag("Player");

            // Returns false when no "Player" object exists; e.g. offset (3,4) gives 5, within the
            // default 6.
            return (player && Vector2.Distance(go.transform.position, player.transform.position) <= distance);
        }
    }
}
