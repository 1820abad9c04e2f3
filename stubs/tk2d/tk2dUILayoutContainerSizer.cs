// Stand-in for 2D Toolkit's tk2dUILayoutContainerSizer: a layout container that would size itself to its layouts; here it
// only holds them.
public class tk2dUILayoutContainerSizer : tk2dUILayoutContainer
{
}
