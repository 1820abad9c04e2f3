// Stand-in for DOTween's NoOptions: the plugin options of a plugin that needs none.
namespace DG.Tweening.Plugins.Options
{
    public struct NoOptions
    {
    }
}
