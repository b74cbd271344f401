// Stand-in for the Homebrew signals framework: receivers added for a signal type get each
// signal of that type that is sent.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Homebrew
{
    public interface IReceive<T>
    {
        void HandleSignal(T arg);
    }

    public class ProcessingSignals
    {
        public static readonly ProcessingSignals Default = new ProcessingSignals();

        private readonly Dictionary<Type, List<object>> receivers = new Dictionary<Type, List<object>>();

        /// <summary>Adds the receiver for every IReceive&lt;T&gt; it implements.</summary>
        public void Add(object receiver)
        {
            foreach (var type in SignalTypes(receiver))
            {
                if (!receivers.TryGetValue(type, out var list)) receivers[type] = list = new List<object>();
                if (!list.Contains(receiver)) list.Add(receiver);
            }
        }

        public void Remove(object receiver)
        {
            foreach (var type in SignalTypes(receiver))
            {
                if (receivers.TryGetValue(type, out var list)) list.Remove(receiver);
            }
        }

        /// <summary>Hands the signal to the receivers added when it was sent, even when a handler
        /// adds or removes receivers.</summary>
        public void Send<T>(T signal)
        {
            if (!receivers.TryGetValue(typeof(T), out var list)) return;
            foreach (IReceive<T> receiver in list.ToArray()) receiver.HandleSignal(signal);
        }

        private static IEnumerable<Type> SignalTypes(object receiver)
        {
            return receiver.GetType().GetInterfaces()
                .Where(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IReceive<>))
                .Select(i => i.GetGenericArguments()[0]);
        }
    }
}
