/*
 * Recycles instances of a reference Node. Slots 0 through index of elements are active, and
 * capacity counts every instance. Create activates the next slot and adds an instance when none is
 * free. Destroy swaps the freed slot with the last active one, so active slots stay packed at the
 * front, and pooledElements drives Clear, Pause and Resume.
 */
using System.Collections.Generic;

using UnityEngine;

using Telretor.Entities;

namespace Telretor
{
	public class Pool : ISubscribable
	{
		protected Node reference;
		protected List<Node> elements = new List<Node>();
		protected List<Node> pooledElements = new List<Node>();
		protected int count, capacity, index = -1;

		public Pool(Node reference)
		{
			this.reference = reference;

			this.CreateStartElements();
			this.Subscribe();
		}

		public virtual void Subscribe()
		{

		}

		public virtual void Unsubscribe()
		{

		}

		protected virtual void CreateStartElements()
		{
			for (int i = 0; i < this.reference.GetPoolStartElementsCount(); i++)
			{
				this.CreateElement();
			}
		}

		public Node Create()
		{
			this.index++;
			this.count++;

			// Example: with capacity 2 and index 1, a third Create moves index to 2, which equals
			// capacity, so one more instance is made at slot 2.
			if (this.index >= this.capacity)
			{
				this.CreateElement();
			}

			Node element = this.Element().Create(true);
			this.pooledElements.Add(element);

			return (element);
		}

		public void Destroy(int index)
		{
			this.pooledElements.Remove(this.Element(index));

			if (this.index >= 0)
			{
				// Example: with index 2, Destroy(0) swaps slots 0 and 2, rewrites both nodes'
				// stored pool index to match, and leaves index at 1.
				this.Swap(index, this.index);

				Node_Pool.SetPoolIndex(this.Element(index), index);
				Node_Pool.SetPoolIndex(this.Element(this.index), this.index);

				this.count--;
				this.index--;
			}
		}

		public void CreateElement()
		{
			Node element = GameObject.Instantiate(this.reference);
			element.Subscribe();
			Node_Hierarchy.HideInHierarchy(element);
			Node_Pool.SetPoolIndex(element, this.capacity);

			element.states.pool = true;
			element.pool = this;

			this.elements.Add(element);
			this.capacity++;
		}

		public void DestroyElement()
		{

		}

		public Node Element()
		{
			return (this.Element(this.index));
		}

		public Node Element(int index)
		{
			return (this.elements[index]);
		}

		public List<Node> GetElements()
		{
			return (this.elements);
		}

		public Node GetReference()
		{
			return (this.reference);
		}

		public void Clear()
		{
			foreach (Node node in this.pooledElements)
			{
				// The pool flag is off only for the Destroy(false) call and is set again
				// afterwards; index drops once for each active node.
				node.states.pool = false;
				node.Destroy(false);
				node.states.pool = true;

				this.index--;
			}

			this.pooledElements.Clear();
			this.count = 0;
		}

		protected void Swap(int index1, int index2)
		{
			Node node = this.elements[index1];

			this.elements[index1] = this.elements[index2];
			this.elements[index2] = node;
		}

		public virtual void Pause()
		{
			foreach (Node node in this.pooledElements)
			{
				Node_Pause.Pause(node);
			}
		}

		public virtual void Resume()
		{
			foreach (Node node in this.pooledElements)
			{
				Node_Pause.Resume(node);
			}
		}

	}
}
