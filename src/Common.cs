// The shared utilities' namespace, which CapBurstingChestEffect imports and nothing uses; declared so the import resolves.
namespace Common.Utils
{
}
