/*
 * Points every listed tk2d camera anchor at the given camera and forces each one to recompute its
 * transform at once, so the anchored objects reposition for the new camera straight away.
 */
using UnityEngine;
using System.Collections.Generic;


namespace MelriRia
{
    public class AnchoredCameraSetter : MonoBehaviour
    {
        public List<tk2dCameraAnchor> cameraAnchorsToSet = new List<tk2dCameraAnchor>();
        


        public void SetCamera(Camera camera)
        {
            foreach ( var cameraAnchor in cameraAnchorsToSet )
            {
                cameraAnchor.AnchorCamera = camera;
                cameraAnchor.ForceUpdateTransform();
            }
            
        }
    }
}
