using System;

namespace MiniFramework
{
    /// <summary>
    /// Label of a level data field for the level editor.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class Display : Attribute
    {
        public string name;

        public Display(string name)
        {
            this.name = name;
        }
    }
}
