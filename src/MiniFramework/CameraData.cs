/*
 * Serializable camera snapshot: position (cp), euler rotation (cr), view size (cv, which is the
 * orthographic size or field of view, default 21.4) and two world corner points (miP, maP).
 * JsonUtility writes its public fields.
 */
using UnityEngine;
using System;

namespace MiniFramework
{

    [Serializable]
    public class CameraData
    {
        public Vector3 cp = Vector3.zero;
        public Vector3 cr = Vector3.zero;
        public float cv = 21.4f;

        public Vector3 miP = Vector3.zero;
        public Vector3 maP = Vector3.zero;
        public CameraData()
        {

        }

        /// <summary>
        /// Vector3 is a struct, so a field-by-field copy gives a snapshot that later changes to the
        /// source do not alter.
        /// </summary>
        public CameraData Clone()
        {
            return new CameraData
            {
                cp = this.cp,
                cr = this.cr,
                cv = this.cv,
                miP = this.miP,
                maP = this.maP
            };
        }
    }
}
