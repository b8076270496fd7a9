using System;
using System.IO;
using ProtoBuf.Meta;

/// <summary>
/// Reads and writes the protobuf bodies of the server's messages.
/// </summary>
public class sanguoSerializer
{
    public void Serialize(Stream kStream, object kObj)
    {
        RuntimeTypeModel.Default.Serialize(kStream, kObj);
    }

    public object Deserialize(Stream kStream, object kValue, Type kType)
    {
        return RuntimeTypeModel.Default.Deserialize(kStream, kValue, kType);
    }
}
