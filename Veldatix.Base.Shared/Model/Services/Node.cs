/*
 * Implements a binary search tree node ordered by the unsigned form of its data's hash code rather
 * than by the data itself. Add pushes a node down recursively, with smaller Ids going left and
 * equal or larger Ids going right. GetNode follows the same rule to find an Id.
 */
using System.Collections.Generic;
using Veldatix.Base.Shared.Model.Services;

namespace Veldatix.Base.Shared.Model.Services
{
    public class Node<T> : INode<T>
    {
        public uint Id { get; }

        public T Data { get; set; }

        public INode<T> Left { get; set; }

        public INode<T> Right { get; set; }

        public Node(T data, IEqualityComparer<T> equalityComparer)
        {
            Data = data;
            // Negative hashes cast to large unsigned values, so -1 becomes 4294967295 and sorts
            // after all non-negative ones.
            Id = (uint)equalityComparer.GetHashCode(data);
            Left = Right = null;
        }

        public void Add(INode<T> node)
        {
            if (node.Id < Id)
            {
                addLeftNode(node);
                return;
            }

            addRightNode(node);
        }

        private void addLeftNode(INode<T> node)
        {
            if (Left == null)
            {
                Left = node;
                return;
            }

            Left.Add(node);
        }

        private void addRightNode(INode<T> node)
        {
            if (Right == null)
            {
                Right = node;
                return;
            }

            Right.Add(node);
        }

        /// <summary>
        /// Compares Ids only, so two different data values with the same hash cannot be told apart
        /// here, unlike Tree.GetNode.
        /// </summary>
        public INode<T> GetNode(int id)
        {
            if ((uint)id == Id)
            {
                return this;
            }

            if ((uint)id < Id)
            {
                return Left?.GetNode(id);
            }

            return Right?.GetNode(id);
        }

        public override string ToString()
        {
            return $"Node: {Data}";
        }
    }
}
