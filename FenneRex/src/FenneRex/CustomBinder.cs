using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.Serialization;
using System.Reflection;

//Reason we need this is because when you try to deserialize /serialize,
//the results are serialized to a new library only if you define each radio
//button in the initialization routine.   Please test that before considering remving this class.

namespace FenneRex
{
    public class CustomBinder: SerializationBinder
    {
        public override Type BindToType(string assemblyName, string typeName)
        {
            // Look the type up in this assembly first.
            Type typeToDeserialize = Assembly.GetExecutingAssembly().GetType(typeName);
                if (typeToDeserialize == null)
                {
                    string temp = String.Format("{0},{1}",
                    typeName, assemblyName);
                    temp=temp.Replace("ObnoVo, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null", System.Reflection.Assembly.GetExecutingAssembly().FullName);
                    typeToDeserialize = Type.GetType(temp);
                }

            if (!IsAllowed(typeToDeserialize))
                throw new SerializationException("The file holds a type that a project or catalog does not: " + typeName);
            return typeToDeserialize;
        }

        /// <summary>
        /// The types from outside this assembly that project and catalog files hold.
        /// </summary>
        static readonly Type[] allowed = { typeof(string), typeof(List<>), typeof(ObservableCollection<>), typeof(System.Drawing.Icon), typeof(System.Drawing.Size) };

        static bool IsAllowed(Type type)
        {
            if (type == null)
                return false;
            Type definition = type.IsGenericType ? type.GetGenericTypeDefinition() : type;
            if (definition.Assembly != typeof(CustomBinder).Assembly && !allowed.Contains(definition) && !allowed.Contains(definition.DeclaringType))
                return false;
            return type.GetGenericArguments().All(IsAllowed);
        }
    }
}
