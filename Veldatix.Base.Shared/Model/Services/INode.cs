/*
 * Binary tree node contract: uint id, data, left and right children, insertion and lookup by id.
 */
namespace Veldatix.Base.Shared.Model.Services
{
    public interface INode<T>
    {
        uint Id { get; }

        T Data { get; set; }

        INode<T> Left { get; set; }

        INode<T> Right { get; set; }

        void Add(INode<T> node);

        INode<T> GetNode(int id);
    }
}
