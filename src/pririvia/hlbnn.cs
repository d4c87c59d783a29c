/*
 * File-system contract whose node operations come in overloads: one form addresses a node by
 * IFileSystemNode and the other by xsqrh. wwuii converts an IFileSystemNode to the xsqrh form. The
 * contract reads and writes content, attributes and time info, returns a long per node, and
 * enumerates nodes filtered by NodeType. Through bqkor it also gets and sets typed values keyed by
 * an object and a string.
 */
using Rebex.IO.FileSystem;
using System;
using System.Collections.Generic;

namespace pririvia
{
    internal interface hlbnn : bqkor, IDisposable, rbjfk, xvyfq
    {
        string czvrn
        {
            get; 
        }
        elidd qvukz
        {
            get; 
        }
        /// <summary>
        /// Unlike the other two properties, this object slot can be set as well as read.
        /// </summary>
        object euxzv
        {
            get; 
            set; 
        }
        /// <summary>
        /// Returns a node from two arguments. The operations that follow mix IFileSystemNode and
        /// xsqrh arguments, so any change to one variant should be mirrored in its counterparts.
        /// </summary>
        IFileSystemNode gefcp(IFileSystemNode p0, IFileSystemNode p1);
        IFileSystemNode etfbp(xsqrh p0, IFileSystemNode p1);
        IFileSystemNode xxuqg(IFileSystemNode p0, string p1);
        IFileSystemNode hxkto(xsqrh p0, string p1);
        IFileSystemNode wtwue(IFileSystemNode p0, IFileSystemNode p1);
        IFileSystemNode xqmhl(IFileSystemNode p0, xsqrh p1);
        IFileSystemNode iauhw(xsqrh p0, IFileSystemNode p1);
        IFileSystemNode kliur(IFileSystemNode p0, IFileSystemNode p1);
        IFileSystemNode tibdo(xsqrh p0, xsqrh p1);
        IFileSystemNode zseaq(xsqrh p0, IFileSystemNode p1);
        IFileSystemNode roqzr(IFileSystemNode p0, xsqrh p1);
        IFileSystemNode guiqw(IFileSystemNode p0);
        IFileSystemNode ljkcg(xsqrh p0);
        /// <summary>
        /// Content reads take NodeContentParameters, while the matching writes, yqwtt and qvefk,
        /// return a node.
        /// </summary>
        NodeContent qvnkz(xsqrh p0, NodeContentParameters p1);
        NodeContent ehvpw(IFileSystemNode p0, NodeContentParameters p1);
        IFileSystemNode yqwtt(xsqrh p0, NodeContent p1);
        IFileSystemNode qvefk(IFileSystemNode p0, NodeContent p1);
        IFileSystemNode rhkzw(IFileSystemNode p0, NodeAttributes p1);
        IFileSystemNode oqxxp(xsqrh p0, NodeAttributes p1);
        /// <summary>
        /// Long-valued query offered in node and xsqrh forms; attributes and time info follow the
        /// same pairing.
        /// </summary>
        long lxzrw(IFileSystemNode p0);
        long dabte(xsqrh p0);
        NodeAttributes slwzw(IFileSystemNode p0);
        NodeAttributes ygtak(xsqrh p0);
        NodeTimeInfo uxekr(IFileSystemNode p0);
        NodeTimeInfo ehrmq(xsqrh p0);
        IFileSystemNode eqree(IFileSystemNode p0, NodeTimeInfo p1);
        IFileSystemNode hxpbh(xsqrh p0, NodeTimeInfo p1);
        /// <summary>
        /// If the caller omits NodeType it defaults to All. TNode must be a class implementing
        /// IFileSystemNode.
        /// </summary>
        IEnumerable<TNode> mwivl<TNode>(IFileSystemNode p0, NodeType p1 = NodeType.All)
            where TNode : class, IFileSystemNode;
        IEnumerable<TNode> dawlz<TNode>(xsqrh p0, NodeType p1 = NodeType.All)
            where TNode : class, IFileSystemNode;
        /// <summary>
        /// Links the two addressing styles by turning an IFileSystemNode into the xsqrh that the
        /// other overloads accept.
        /// </summary>
        xsqrh wwuii(IFileSystemNode p0);
    }
}
