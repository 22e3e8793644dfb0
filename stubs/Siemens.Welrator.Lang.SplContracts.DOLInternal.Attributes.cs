// Stand-in for the host engineering framework, not part of this project: Siemens.Welrator.Lang.SplContracts.DOLInternal.Attributes.
using System;

namespace Siemens.Welrator.Lang.SplContracts.DOLInternal.Attributes
{
    /// <summary>Names the contract file of a type.</summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public sealed class SplContractAttribute : Attribute
    {
        public string ContractFile { get; set; }
    }

    /// <summary>Marks a type as implementing a contract.</summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public sealed class SplContractImplementationAttribute : Attribute
    {
        public Type ContractType { get; set; }
    }

    /// <summary>Marks a type as relying on a contract.</summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public sealed class SplContractReferenceAttribute : Attribute
    {
        public Type ContractType { get; set; }
        public string ContractChecksum { get; set; }
        public Type ContractImplementationType { get; set; }
    }
}
