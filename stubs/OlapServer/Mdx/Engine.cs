// Stand-in for an Analysis Services server (no OLAP server is available here): runs MDX statements.
namespace OlapServer.Mdx
{
    internal abstract class Node { }
    internal class MdxSet { }

    internal static class Engine
    {
        internal static QueryResult Execute(Session session, string statement)
        {
            throw new OlapException("not yet");
        }
    }
}
