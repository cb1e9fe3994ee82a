/*
 * Maps each deserialized type name to a type in the currently executing assembly, ignoring
 * whatever assembly identity the serialized data carried. It returns null when either name is
 * empty.
 */
using System;
using System.Reflection;
using System.Runtime.Serialization;

public sealed class VersionDeserializationBinder : SerializationBinder
{ 
    public override Type BindToType( string assemblyName, string typeName )
    { 
        if ( !string.IsNullOrEmpty( assemblyName ) && !string.IsNullOrEmpty( typeName ) ) 
        { 
            Type typeToDeserialize = null; 
            
            // The stored assembly name is discarded and replaced with the running assembly's full
            // name, so data is matched by type name only.
            assemblyName = Assembly.GetExecutingAssembly().FullName; 
            
            // The following line of code returns the type. 
            typeToDeserialize = Type.GetType( string.Format( "{0}, {1}", typeName, assemblyName ) ); 
            
            // Null when no type of that name exists in this assembly, since this Type.GetType
            // overload does not throw.
            return typeToDeserialize; 
        } 
        
        return null; 
    } 
    
} 
