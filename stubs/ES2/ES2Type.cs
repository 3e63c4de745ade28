// Stand-in for Easy Save 2's user type base with its writer and reader (values kept in sequence).
using System;
using Newtonsoft.Json.Linq;

public abstract class ES2Type
{
    public Type type;

    public ES2Type(Type type)
    {
        this.type = type;
    }

    public abstract void Write(object obj, ES2Writer writer);

    public abstract object Read(ES2Reader reader);
}

public class ES2Writer
{
    internal readonly JArray tokens = new JArray();

    public void Write<T>(T value)
    {
        tokens.Add(ES2.ToToken(typeof(T), value));
    }
}

public class ES2Reader
{
    readonly JArray tokens;
    int next;

    internal ES2Reader(JArray tokens)
    {
        this.tokens = tokens;
    }

    public T Read<T>()
    {
        return (T)ES2.FromToken(typeof(T), tokens[next++]);
    }
}
