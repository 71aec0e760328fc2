using System;
using Client;

/// <summary>
/// Base of the message models: Start registers the model's reply handlers (InitTocHandle), and
/// SendTos hands a request to the network layer.
/// </summary>
public class BaseModel<T> : SingletonMonoBehaviour<T> where T : BaseModel<T>
{
    protected virtual void Start()
    {
        InitTocHandle();
    }

    protected virtual void InitTocHandle()
    {
    }

    protected void AddTocHandle(Type type, TocHandle handle)
    {
        NetAppLayer.AddTocHandle(type, handle);
    }

    protected void SendTos(BaseToSC tos)
    {
        SingletonMonoBehaviour<NetAppLayer>.Instance.SendTos(tos);
    }
}
