/*
 * Implements a binary search tree keyed by the unsigned hash Id of each item, built from Node
 * instances and a chosen equality comparer. Items can be inserted one by one, which gives a shape
 * that follows insertion order and may be unbalanced. CreateTreeFromSortedList instead lays out a
 * list in a balanced shape. GetNode finds an item by hash and equality, and enumeration walks the
 * nodes in ascending Id order without recursion.
 */
using System;
using System.Collections.Generic;

namespace Veldatix.Base.Shared.Model.Services
{
    public class Tree<T> : ITree<T>
    {
        private INode<T> _root;
        private readonly IEqualityComparer<T> _equalityComparer;

        public Tree(IEnumerable<T> enumerable, IEqualityComparer<T> equalityComparer = null) : this(equalityComparer)
        {
            foreach (var t in enumerable)
            {
                AddNode(t);
            }
        }

        public Tree(IEqualityComparer<T> equalityComparer = null)
        {
            _equalityComparer = equalityComparer ?? EqualityComparer<T>.Default;
        }

        public int Count { get; private set; }

        public void AddNode(T data)
        {
            // Counts every call, so duplicate items add to Count too.
            Count++;
            var node = new Node<T>(data, _equalityComparer);
            if (_root == null)
            {
                _root = node;
                return;
            }

            _root.Add(node);
        }

        public INode<T> GetNode(T value)
        {
            var current = _root;
            var hash = (uint)_equalityComparer.GetHashCode(value);
            while (current != null)
            {
                if (current.Id == hash && _equalityComparer.Equals(value, current.Data))
                {
                    return current;
                }
                // Equal hashes with unequal data continue to the right, which is where Node.Add
                // places equal Ids.
                current = hash < current.Id ? current.Left : current.Right;
            }

            return null;
        }

        /// <summary>
        /// For GetNode and later adds to work, data must be ascending by the comparer's unsigned
        /// hash code, not by its natural order. Count is set to the list length.
        /// </summary>
        public static Tree<TY> CreateTreeFromSortedList<TY>(IList<TY> data, IEqualityComparer<TY> equalityComparer)
        {
            var i = 0;
            return new Tree<TY>
            {
                _root = CreateNode(data, data.Count, ref i, equalityComparer),
                Count = data.Count
            };
        }

        private static Node<TY> CreateNode<TY>(IList<TY> data, int currentLevel, ref int index, IEqualityComparer<TY> equalityComparer)
        {
            if (currentLevel <= 0)
            {
                return null;
            }

            // Builds in order: the left part consumes list entries first through the shared index,
            // then this node takes data[index], then the right part follows. For 5 items, the left
            // gets 5/2 = 2, the root is data[2], and the right gets 5 - 2 - 1 = 2.
            var left =
                CreateNode(data, currentLevel / 2, ref index, equalityComparer);
            var node = new Node<TY>(data[index], equalityComparer)
            {
                Left = left
            };

            index++;

            node.Right = CreateNode(data, currentLevel - (currentLevel / 2) - 1, ref index, equalityComparer);

            return node;
        }

        public IEnumerator<T> GetEnumerator()
        {
            return ToEnumerable().GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public IEnumerable<T> ToEnumerable()
        {
            var current = _root;
            // Used as a stack whose top is backTrackingIndex. Slots above the top are overwritten
            // rather than removed, so the list grows but never shrinks.
            var backTrack = new List<INode<T>>();
            var backTrackingIndex = 0;

            while (current != null)
            {
                do
                {
                    // Each right child is pushed just below its parent, so after the parent is
                    // yielded the next pop is that right subtree.
                    if (current.Right != null)
                    {
                        if (backTrackingIndex >= backTrack.Count)
                        {
                            backTrack.Add(current.Right);
                            backTrackingIndex++;
                        }
                        else backTrack[backTrackingIndex++] = current.Right;
                    }
                    if (backTrackingIndex >= backTrack.Count)
                    {
                        backTrack.Add(current);
                        backTrackingIndex++;
                    }
                    else backTrack[backTrackingIndex++] = current;
                    current = current.Left;
                } while (current != null);

                current = backTrack[--backTrackingIndex];

                // Nodes without a right child are yielded straight off the stack; for root 2 with
                // children 1 and 3, the output is 1, 2, 3.
                while (backTrackingIndex != 0 && current.Right == null)
                {
                    yield return current.Data;
                    current = backTrack[--backTrackingIndex];
                }

                yield return current.Data;

                if (backTrackingIndex == 0)
                {
                    yield break;
                }

                current = backTrack[--backTrackingIndex];
            }
        }
    }
}
