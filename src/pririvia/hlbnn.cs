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
        object euxzv
        {
            get; 
            set; 
        }
        veoxy gefcp(veoxy p0, veoxy p1);
        veoxy etfbp(xsqrh p0, veoxy p1);
        veoxy xxuqg(veoxy p0, string p1);
        veoxy hxkto(xsqrh p0, string p1);
        veoxy wtwue(veoxy p0, veoxy p1);
        veoxy xqmhl(veoxy p0, xsqrh p1);
        veoxy iauhw(xsqrh p0, veoxy p1);
        veoxy kliur(veoxy p0, veoxy p1);
        veoxy tibdo(xsqrh p0, xsqrh p1);
        veoxy zseaq(xsqrh p0, veoxy p1);
        veoxy roqzr(veoxy p0, xsqrh p1);
        veoxy guiqw(veoxy p0);
        veoxy ljkcg(xsqrh p0);
        NodeContent qvnkz(xsqrh p0, NodeContentParameters p1);
        NodeContent ehvpw(veoxy p0, NodeContentParameters p1);
        veoxy yqwtt(xsqrh p0, NodeContent p1);
        veoxy qvefk(veoxy p0, NodeContent p1);
        veoxy rhkzw(veoxy p0, NodeAttributes p1);
        veoxy oqxxp(xsqrh p0, NodeAttributes p1);
        long lxzrw(veoxy p0);
        long dabte(xsqrh p0);
        NodeAttributes slwzw(veoxy p0);
        NodeAttributes ygtak(xsqrh p0);
        NodeTimeInfo uxekr(veoxy p0);
        NodeTimeInfo ehrmq(xsqrh p0);
        veoxy eqree(veoxy p0, NodeTimeInfo p1);
        veoxy hxpbh(xsqrh p0, NodeTimeInfo p1);
        IEnumerable<TNode> mwivl<TNode>(veoxy p0, NodeType p1 = NodeType.All)
            where TNode : class, veoxy;
        IEnumerable<TNode> dawlz<TNode>(xsqrh p0, NodeType p1 = NodeType.All)
            where TNode : class, veoxy;
        xsqrh wwuii(veoxy p0);
    }
}
