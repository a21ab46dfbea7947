using System;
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

            return typeToDeserialize;
        }
    }
}
