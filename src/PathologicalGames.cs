// The pool library's namespace, which MonsterGoldBoostPopUp imports and nothing uses; declared so the import resolves.
namespace PathologicalGames
{
}
