/*
 * Combinable bit flags; each member is one bit, so 0x5 means SLGP_SHORTPATH plus SLGP_RAWPATH.
 */
using System;

namespace RDPManager
{
    [Flags()]
    public enum SLGP_FLAGS : int
    {
        SLGP_SHORTPATH = 0x1,
        SLGP_UNCPRIORITY = 0x2,
        SLGP_RAWPATH = 0x4
    }
}
