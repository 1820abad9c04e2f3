/*
 * Gives one creature the skin selected in its CreatureSlot. It applies the skin in Start and
 * subscribes to the slot's OnCreatureChanged, so later skin changes are applied as they are
 * raised. A skin is played as an animation clip when an animator exists, or else set as a sprite.
 */
using UnityEngine;
using System;

public class CreatureSkinController : MonoBehaviour {	
	[Serializable]
	public class SkinData {
		public string name;		
		public tk2dSpriteData spriteData;
		public string animationClipName;
		public VisualEffect effect;
	}
	
	public Creature creature;

	public tk2dBaseSprite sprite;
	public tk2dSpriteAnimator animator;
	
	private CreatureSkinData currentSkinData;
	

	void Start () {
		if (creature != null) {
			ApplySkinFromCreatureSlot(creature.OriginCreatureSlot);

			// Subscribes only when a creature is assigned, so the OnDestroy unsubscribe mirrors
			// this.
			creature.OriginCreatureSlot.OnCreatureChanged += CreatureSlotCreatureChangedHandler;
		}
	}
	
	/// <summary>
	/// The slot outlives this object. The creature's component may go first when the object is
	/// destroyed, so its reference is tested as a plain one.
	/// </summary>
	void OnDestroy () {
		if (!ReferenceEquals(creature, null) && creature.OriginCreatureSlot != null) {
			creature.OriginCreatureSlot.OnCreatureChanged -= CreatureSlotCreatureChangedHandler;
		}
	}
	
	#region Listeners
	private void CreatureSlotCreatureChangedHandler(CreatureSlot creatureSlot)
	{	    
		ApplySkinFromCreatureSlot(creatureSlot);
	}

	private void ApplySkinFromCreatureSlot(CreatureSlot creatureSlot) 
	{
		ApplySkin(creatureSlot.SelectedSkin);
	}

	#endregion Listeners
	
	
	/// <summary>
	/// Looks the name up in the slot's skin data; an unknown or null name leaves the current skin
	/// alone. The animator takes priority, and an empty clip name is skipped.
	/// </summary>
	public void ApplySkin(string name) {
		CreatureSkinData skinData = creature.OriginCreatureSlot.GetSkinData(name);
		
		if (skinData != null) {
			if (animator != null) {
				if (skinData.animationClipName != string.Empty) {
					animator.Play(skinData.animationClipName);
				}
			}
			else if (sprite != null) {
				sprite.SetSprite(skinData.unlockedSpriteData);
			}
			
			currentSkinData = skinData;
		}
	}
}
