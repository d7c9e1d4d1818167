/*
 * Component that marks a scene object with an EntityTag, a resource name and an EntityLogic data
 * object, exposed through a property over a private backing field.
 */
using UnityEngine;

namespace MiniFramework
{
    public class Entitybase : MonoBehaviour
    {
        public EntityTag type;
        public EntityLogic logic
        {
            get { return _logic; }
            set { _logic = value; }
        }
        protected Transform trs;

        public string resName = string.Empty;

        private EntityLogic _logic;
    }
}
