internal sealed partial class dje_qHD7BV4GNTEQ3P3JR9WLVTA9A5A6YSA9RFX8MD4GT69WFA73M465A_ejd
{
    private static class gu
    {
        /// <summary>
        /// Maps each target method or constructor to its generated forwarding stub, so a target
        /// gets one stub per process; access is guarded by locking this dictionary.
        /// </summary>
        private static readonly System.Collections.Generic.Dictionary<System.Reflection.MethodBase, System.Reflection.MethodInfo> cache = new System.Collections.Generic.Dictionary<System.Reflection.MethodBase, System.Reflection.MethodInfo>();
        /// <summary>
        /// Builds a DynamicMethod that pushes every argument and calls target directly. For a
        /// static target the stub's parameters are the target's own; for an instance target the
        /// declaring type comes first, then the parameters. For example, an instance method on a
        /// struct taking two ints gives a stub taking the struct by reference, an int and an int,
        /// called with call.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static System.Reflection.MethodBase ddc(dje_qHD7BV4GNTEQ3P3JR9WLVTA9A5A6YSA9RFX8MD4GT69WFA73M465A_ejd owner, da context, System.Reflection.MethodBase target, bool useCallvirt)
        {
            System.Reflection.ParameterInfo[] parameters = target.GetParameters();
            System.Type[] argumentTypes;
            System.Reflection.MethodInfo method;
            if (target.IsStatic)
            {
                argumentTypes = new System.Type[parameters.Length];
                for (var i = 0 ; i < parameters.Length ; i++)
                {
                    argumentTypes[i] = parameters[i].ParameterType;
                }
            }
            else
            {
                argumentTypes = new System.Type[parameters.Length + 1];
                var declaringType = target.DeclaringType;
                if (declaringType.IsValueType)
                {
                    declaringType = declaringType.MakeByRefType();
                    // A value-type receiver is passed as a managed pointer, and callvirt expects
                    // an object reference, so a direct call is forced.
                    useCallvirt = false;
                }

                argumentTypes[0] = declaringType;
                for (var i = 0 ; i < parameters.Length ; i++)
                {
                    argumentTypes[i + 1] = parameters[i].ParameterType;
                }
            }

            System.Reflection.MethodInfo methodInfo = target as System.Reflection.MethodInfo;
            System.Type returnType;
            if (methodInfo != null)
            {
                returnType = methodInfo.ReturnType;
            }
            else
            {
                // Constructors are not MethodInfo, so their stub's return type is taken from the
                // static field cnd.
                returnType = dje_qHD7BV4GNTEQ3P3JR9WLVTA9A5A6YSA9RFX8MD4GT69WFA73M465A_ejd.cnd;
            }

            System.Reflection.Emit.ILGenerator il;
            lock (cache)
            {
                // The check runs inside the lock so that concurrent callers for the same target
                // share one stub; on a hit, the types computed above are discarded.
                if (cache.TryGetValue(target, out method))
                {
                    return method;
                }

                if (method == null)
                {
                    // The stub is anonymous, tied to the type returned by owner.csh, and skips
                    // visibility checks so it can call non-public targets.
                    method = new System.Reflection.Emit.DynamicMethod(string.Empty, returnType, argumentTypes, owner.csh(context.alh(), true), true);
                }

                il = ((System.Reflection.Emit.DynamicMethod)method).GetILGenerator();
                for (var i = 0 ; i < argumentTypes.Length ; i++)
                {
                    // Arguments are pushed in declaration order, so the stack matches the callee's
                    // signature, including the receiver at index 0.
                    il.Emit(System.Reflection.Emit.OpCodes.Ldarg, (short)i);
                }

                System.Reflection.ConstructorInfo constructor = target as System.Reflection.ConstructorInfo;
                if (constructor != null)
                {
                    il.Emit((useCallvirt) ? (System.Reflection.Emit.OpCodes.Callvirt) : (System.Reflection.Emit.OpCodes.Call), constructor);
                }
                else
                {
                    il.Emit((useCallvirt) ? (System.Reflection.Emit.OpCodes.Callvirt) : (System.Reflection.Emit.OpCodes.Call), (System.Reflection.MethodInfo)target);
                }

                // Ret hands the callee's result, if any, back to the stub's caller.
                il.Emit(System.Reflection.Emit.OpCodes.Ret);
                // The stub is cached only after its IL is complete, while the lock is still held.
                cache.Add(target, method);
            }

            return method;
        }
    }

    /// <summary>
    /// Pairs an unsigned value with an optional state object; the one-argument constructor leaves
    /// the state null.
    /// </summary>
    private struct gv
    {
        private readonly uint value;
        private readonly object state;
        public gv(uint value)
        {
            this.value = value;
            this.state = null;
        }

        public gv(uint value, object state)
        {
            this.value = value;
            this.state = state;
        }

        [ao]
        public uint ddf()
        {
            return this.value;
        }

        [ao]
        public object ddg() => this.state;
    }

    /// <summary>
    /// Mutable holder for a name and a Type, read and written through paired getter and setter
    /// methods; both start null.
    /// </summary>
    private sealed class gy
    {
        private string name;
        private System.Type type;
        public gy()
        {
        }

        public string ddj()
        {
            return this.name;
        }

        public void ddk(string value)
        {
            this.name = value;
        }

        public System.Type ddl()
        {
            return this.type;
        }

        public void ddm(System.Type value)
        {
            this.type = value;
        }
    }

    private sealed class dje_zL9ADERT4_ejd
    {
        public dje_zL9ADERT4_ejd()
        {
        }
    }

    /// <summary>
    /// A single flag that defaults to false.
    /// </summary>
    private struct gt
    {
        public bool dda;
    }

    /// <summary>
    /// Callback taking the owning instance and an am argument, with no result.
    /// </summary>
    private delegate void gw(dje_qHD7BV4GNTEQ3P3JR9WLVTA9A5A6YSA9RFX8MD4GT69WFA73M465A_ejd owner, am argument);

    /// <summary>
    /// Late-bound invoker shape: a receiver and an argument array in, an object result out.
    /// </summary>
    private delegate object gx(object instance, object[] arguments);
}
