using System.Collections.Generic;
using System.Reflection;

namespace cylaRia.USB
{
    /// <summary>
    /// The message tables of every object class, one per class id. A request is built from the
    /// entry for its action in the class's table or, failing that, in its super classes'.
    /// </summary>
    public sealed class MessageArchive
    {
        public static MessageArchive Instance { get; } = new MessageArchive();

        readonly Dictionary<ObjectClassId, MessageClassDetails> _mClasses = new Dictionary<ObjectClassId, MessageClassDetails>();

        /// <summary>
        /// Each service class gives its table through a static method without parameters that
        /// returns MessageClassDetails (ServicesBase.AddMessageHandlerServices,
        /// ContainerServices.AddContainer, ...); all of them are registered. Tables given under one
        /// class id are merged.
        /// </summary>
        MessageArchive()
        {
            foreach (System.Type type in typeof(MessageArchive).Assembly.GetTypes())
            {
                foreach (MethodInfo method in type.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.DeclaredOnly))
                {
                    if (method.ReturnType == typeof(MessageClassDetails) && method.GetParameters().Length == 0)
                    {
                        Register((MessageClassDetails)method.Invoke(null, null));
                    }
                }
            }
        }

        void Register(MessageClassDetails table)
        {
            MessageClassDetails known;
            if (_mClasses.TryGetValue(table.ClassId, out known))
            {
                known.Merge(table);
            }
            else
            {
                _mClasses.Add(table.ClassId, table);
            }
        }

        /// <summary>
        /// Null when neither the class nor any of its super classes lists the action.
        /// </summary>
        public MessageDataBlock CreateMessageBlock(ObjectClassId classId, ActionType action, DataPairs data)
        {
            MessageClassDetails table;
            while (_mClasses.TryGetValue(classId, out table))
            {
                MessageDetails details = table.Find(action);
                if (details != null)
                {
                    return new MessageDataBlock(details, data);
                }
                classId = table.SuperClass;
            }
            return null;
        }
    }
}
