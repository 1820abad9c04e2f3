// Stand-in for 2D Toolkit's tk2dUILayoutContainer: a layout that holds the layouts added to it, in their order; nothing
// is laid out.
using System.Collections.Generic;

public class tk2dUILayoutContainer : tk2dUILayout
{
    public List<tk2dUILayoutItem> layoutItems = new List<tk2dUILayoutItem>();

    /// <summary>Adds the layout as the container's last item, the item telling of its object.</summary>
    public void AddLayout(tk2dUILayout layout, tk2dUILayoutItem item)
    {
        item.gameObj = layout.gameObject;
        layoutItems.Add(item);
    }
}
