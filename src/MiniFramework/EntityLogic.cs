/*
 * Plain data class, not a component: an id, a name defaulting to "Action", an EntityTag and a list
 * of ints.
 */
using System.Collections.Generic;

namespace MiniFramework
{
    public class EntityLogic
    {
        public int Id;
        public string n = "Action";
        public EntityTag t;
        public List<int> act;
    }
}
