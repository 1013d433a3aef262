/*
 * Holds one socket event type with its raw string payload; the empty constructor allows creating
 * an instance before fields are assigned.
 */
using UnityEngine;

namespace Ludo
{
    [System.Serializable]
    public class SocketResponse
    {
        public SocketResponseEvents eventType;
        public string data;

        public SocketResponse(SocketResponseEvents eventType, string data)
        {
            this.eventType = eventType;
            this.data = data;
            
        }
        public SocketResponse() { }
    }
}
