using System;

/// <summary>
/// Wraps a single value as the "data" field of a socket request.
/// </summary>
[Serializable]
public class RequestDataObject<T>
{
    public T data;

    public RequestDataObject(T m_data)
    {
        data = m_data;
    }
}
