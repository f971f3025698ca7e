using System.Collections.Generic;
using UnityEngine.Events;

namespace Assets.HSVPicker
{
    /// <summary>
    /// Lists live for the whole run in one static dictionary; every caller asking for the same id
    /// shares one instance.
    /// </summary>
    public static class ColorPresetManager
    {
        private static Dictionary<string, ColorPresetList> _presets = new Dictionary<string, ColorPresetList>();

        //Returns the preset list with the given id, or creates a new list
        public static ColorPresetList Get(string listId = "default")
        {
            ColorPresetList list;
            // The first request for an id creates an empty list; later requests return that same
            // list.
            if (!_presets.TryGetValue(listId, out list))
            {
                list = new ColorPresetList(listId);
                _presets.Add(listId, list);
            }

            return list;
        }
    }
		
    /// <summary>
    /// contains a list of colors
    /// </summary>
    public class ColorPresetList
    {
        public event UnityAction<List<UnityEngine.Color>> OnColorsUpdated;

        public string ListId { get; private set; }
        /// <summary>
        /// This is the very list passed to the constructor and to listeners. Changing it directly
        /// does not raise OnColorsUpdated.
        /// </summary>
        public List<UnityEngine.Color> Colors { get; private set; }

        public ColorPresetList(string listId, List<UnityEngine.Color> colors = null)
        {
            if (colors == null)
                colors = new List<UnityEngine.Color>();

            Colors = colors;
            ListId = listId;
        }

        public void AddColor(UnityEngine.Color color)
        {
            Colors.Add(color);

            //If anyone has registered for the update event, inform them of the change
            if (OnColorsUpdated != null)
                OnColorsUpdated(Colors);
        }

        /// <summary>
        /// Clears before copying, so passing Colors itself leaves the list empty.
        /// </summary>
        public void UpdateList(IEnumerable<UnityEngine.Color> colors)
        {
            Colors.Clear();
            Colors.AddRange(colors);

            //If anyone has registered for the update event, inform them of the change
            if (OnColorsUpdated != null)
                OnColorsUpdated(Colors);
        }
    }
}
