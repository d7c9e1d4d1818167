using System.Collections.Generic;

/// <summary>
/// The side stories, from Resources Conf/stories.
/// </summary>
public class StoriesItems
{
    public class StoriesItem
    {
        /// <summary>The story's name, a key into the strings.</summary>
        public string name;
        /// <summary>The first and last branch level ids (2001..).</summary>
        public int begin;
        public int end;
        /// <summary>1 unlocked level by level by video, 2 by purchase.</summary>
        public int type;
        /// <summary>The ItemTemplate key given when the story is finished.</summary>
        public string gift;
    }

    public List<StoriesItem> list = new List<StoriesItem>();
}
