/*
 * Carries options and per-operation state through recursive reads and writes. DataContext holds
 * the Recursive flag, the current relationship property and an internal many-to-many switch.
 * DataReadContext and DataWriteContext have private constructors, so they are obtained only
 * through Default. Each call to Default returns a new context with Recursive set and a fresh
 * EntityInstanceManager, and With adjusts that same instance fluently. The write context also
 * keeps a stack of initiator objects.
 */
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using SQLiteNetExtensions.Extensions;

namespace SQLiteNetExtensions
{
    /// <summary>
    /// An unset InsertMode is Normal, the first member.
    /// </summary>
    public enum InsertMode
    {
        Normal,
        InsertOrReplace,
        Ignore
    }

    public class DataContext
    {
        private bool recursive;
        private PropertyInfo relationshipProperty;
        private bool excludeManyToMany;

        /// <summary>
        /// A context built here starts with Recursive false, no relationship property and
        /// ExcludeManyToMany false.
        /// </summary>
        public DataContext()
        {
        }

        public bool Recursive
        {
            get { return recursive; }
            set { recursive = value; }
        }

        public PropertyInfo RelationshipProperty
        {
            get { return relationshipProperty; }
            set { relationshipProperty = value; }
        }

        /// <summary>
        /// Being internal, this flag can be read or set only by code in this assembly.
        /// </summary>
        internal bool ExcludeManyToMany
        {
            get { return excludeManyToMany; }
            set { excludeManyToMany = value; }
        }
    }

    public class DataReadContext : DataContext
    {
        private System.Type childEntityType;
        private EnclosedType enclosedType;
        private EntityInstanceManager instanceManager;

        /// <summary>
        /// Every read context gets its own instance manager, so identity tracking never leaks
        /// between operations.
        /// </summary>
        private DataReadContext()
        {
            InstanceManager = new EntityInstanceManager();
        }

        public System.Type ChildEntityType
        {
            get { return childEntityType; }
            set { childEntityType = value; }
        }

        public EnclosedType EnclosedType
        {
            get { return enclosedType; }
            set { enclosedType = value; }
        }

        /// <summary>
        /// Both IsList and IsArray are false when EnclosedType is None.
        /// </summary>
        public bool IsList { get { return enclosedType == EnclosedType.List; } }

        public bool IsArray { get { return enclosedType == EnclosedType.Array; } }

        public DataReadState State { get; set; }

        /// <summary>
        /// Builds a new object on every access. For example, DataReadContext.Default.With(c =&gt;
        /// c.Recursive = false) yields a non-recursive context that shares nothing with any other
        /// Default.
        /// </summary>
        public static DataReadContext Default
        {
            get
            {
                var context = new DataReadContext();
                context.Recursive = true;
                return context;
            }
        }

        public EntityInstanceManager InstanceManager
        {
            get { return instanceManager; }
            private set { instanceManager = value; }
        }

        /// <summary>
        /// Applies opt to this instance and returns it; no copy is made.
        /// </summary>
        public DataReadContext With(System.Action<DataReadContext> opt)
        {
            opt(this);
            return this;
        }
    }

    /// <summary>
    /// Many-to-many read state: whether the property is the side not owning the intermediate type.
    /// </summary>
    public class DataReadState
    {
        public bool InverseRelationship { get; set; }
    }

    public class DataWriteContext : DataContext
    {
        private EntityInstanceManager instanceManager;
        /// <summary>
        /// The stack is created with the object, so CurrentInitiator returns null instead of
        /// throwing when nothing has been pushed.
        /// </summary>
        private Stack<System.Object> initiators = new Stack<object>();
        private InsertMode insertMode;
        bool populateInverseKeys;

        private DataWriteContext()
        {
            InstanceManager = new EntityInstanceManager();
        }

        public object CurrentInitiator
        {
            get { return initiators.Count > 0 ? initiators.Peek() : null; }
        }

        public EntityInstanceManager InstanceManager
        {
            get { return instanceManager; }
            private set { instanceManager = value; }
        }

        /// <summary>
        /// True when o is anywhere in the chain of objects whose write or delete is under way.
        /// </summary>
        internal bool IsInitiator(object o)
        {
            return initiators.Contains(o);
        }

        /// <summary>
        /// Pushes and pops must pair up. For example, after pushing A then B, CurrentInitiator is B
        /// and IsInitiator(A) is true; one pop makes A current again.
        /// </summary>
        public void PushInitiator(object initiator)
        {
            initiators.Push(initiator);
        }

        /// <summary>
        /// Popping an empty stack throws InvalidOperationException.
        /// </summary>
        public object PopInitiator()
        {
            return initiators.Pop();
        }

        public InsertMode InsertMode
        {
            get
            {
                return insertMode;
            }
            set
            {
                insertMode = value;
            }
        }

        public bool PopulateInverseKeys
        {
            get
            {
                return populateInverseKeys;
            }
            set
            {
                populateInverseKeys = value;
            }
        }
        /// <summary>
        /// Like the read default, this is a new context on each access: Recursive is true,
        /// InsertMode is Normal and PopulateInverseKeys is false.
        /// </summary>
        public static DataWriteContext Default
        {
            get
            {
                var context = new DataWriteContext();
                context.Recursive = true;
                return context;
            }
        }

        public DataWriteContext With(System.Action<DataWriteContext> opt)
        {
            opt(this);
            return this;
        }
    }
}
