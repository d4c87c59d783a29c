/*
 * Bool predicate over a Logger, an int session object id and an Exception.
 */
using System;

namespace pririvia
{
    internal delegate bool dhnpg(Logger log, int sessionObjectId, Exception error);
}
