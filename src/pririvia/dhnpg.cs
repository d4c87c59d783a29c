using System;

namespace pririvia
{
    internal delegate bool dhnpg(volla log, int sessionObjectId, Exception error);
}
