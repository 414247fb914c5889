namespace FullSerializer {
    /// <summary>
    /// Members are numbered explicitly and Default is 2, not 0, so default(fsMemberSerialization)
    /// is OptIn rather than Default.
    /// </summary>
    public enum fsMemberSerialization {
        /// <summary>
        /// Opt-in for serialization. In this mode, only types or members marked with
        /// [Serializable] are serialized.
        /// </summary>
        OptIn = 0,

        /// <summary>
        /// Opt-out for serialization. In this mode, all members are serialized, unless
        /// the member is marked with [NonSerialized].
        /// </summary>
        OptOut = 1,

        /// <summary>
        /// Default configuration. In this mode, everything in the object model is
        /// serialized except for
        ///  - properties; they are ignored and not serialized.
        ///  - fields marked with [NonSerialized]
        ///  - fields marked with [fsIgnore]
        /// </summary>
        Default = 2
    }
}
