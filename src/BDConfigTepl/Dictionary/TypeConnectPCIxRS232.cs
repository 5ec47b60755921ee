/*
 * An RS232 connection type that differs from TypeConnectRS only in its enum tag.
 */
using System;

namespace BDConfigTepl.Dictionary;

[Serializable]
public class TypeConnectPCIxRS232 : TypeConnectRS
{
    public TypeConnectPCIxRS232() : base(enTypeConnect.PCIxRS232)
    {
    }
}
