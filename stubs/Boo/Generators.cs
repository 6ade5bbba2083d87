// Stands in for the Boo runtime's generator base classes (Boo.Lang.GenericGenerator<T>, GenericGeneratorEnumerator<T>) and Boo.Lang.Hash.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Boo.Lang
{
    public abstract class GenericGenerator<T> : IEnumerable<T>
    {
        public abstract IEnumerator<T> GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public abstract class GenericGeneratorEnumerator<T> : IEnumerator<T>
    {
        protected int _state;
        T _current;

        public T Current => _current;

        object IEnumerator.Current => _current;

        public abstract bool MoveNext();

        public void Reset() => throw new NotSupportedException();

        public void Dispose() { }

        protected bool Yield(int state, T value)
        {
            _state = state;
            _current = value;
            return true;
        }

        protected bool YieldDefault(int state) => Yield(state, default(T));
    }

    public class Hash : Hashtable { }
}
