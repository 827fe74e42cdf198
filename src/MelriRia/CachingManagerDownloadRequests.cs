/*
 * Per-URL waiting list for CachingManager; the three lists are parallel, so index i holds one
 * caller's sender and callbacks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


namespace MelriRia
{
    public class CachingManagerDownloadRequests
    {
        public List<System.Object> sender = new List<System.Object>();
        public List<Action<Texture2D, System.Object>> onCompletes = new List<Action<Texture2D, System.Object>>();
        public List<Action<System.Object>> onFailures = new List<Action<System.Object>>();
    }

}
