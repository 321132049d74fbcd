/*
 * Base component for trash items: holds the item's trash type, exposes a state whose changes are
 * broadcast through Messenger, and builds a random sprite name from the per-type variant count in
 * GameSettings.
 */
using UnityEngine;
using System;

public class BaseItem : MonoBehaviour
{
	protected TrashType typeOfTrash;
	
	public TrashType TypeOfTrash 
	{ 
		get { return typeOfTrash; }
	}


	private ItemState _currentState;

	
	public ItemState CurrentState
	{
		get { return _currentState; }
		set
		{
			// The broadcast fires before the field is assigned, so listeners get old and new state
			// while CurrentState still reads the old one; setting an equal value sends nothing.
			if(value != _currentState)
			{
				Messenger.Broadcast("OnItemStateChanged", _currentState, value);
				_currentState = value;
			}
		}
	}


	protected virtual string GenerateSpriteName()
	{
		// Integer Random.Range excludes its upper bound, hence the +1: a Glass quantity of 3
		// yields Glass_1 to Glass_3.
		return Enum.GetName(typeof(TrashType), typeOfTrash) + "_" + UnityEngine.Random.Range(1, TypeReturn() + 1);
	}

	public int TypeReturn()
	{
		if (typeOfTrash == TrashType.Food)
		{
			return GameSettings.Instance.foodItemQuantity;
		}
		else if (typeOfTrash == TrashType.Glass)
		{
			return GameSettings.Instance.glassItemQuantity;
		}
		else if (typeOfTrash == TrashType.Paper)
		{
			return GameSettings.Instance.paperItemQuantity;
		}
		else if (typeOfTrash == TrashType.Plastic)
		{
			return GameSettings.Instance.plasticItemQuantity;
		}
		else if (typeOfTrash == TrashType.Metal)
		{
			return GameSettings.Instance.metalItemQuantity;
		}
		else if (typeOfTrash == TrashType.Toxic)
		{
			return GameSettings.Instance.toxicItemQuantity;
		}
		else if (typeOfTrash == TrashType.Heap)
		{
			return GameSettings.Instance.heapItemQuantity;
		}

		return 0;
	}
}
