using System.Runtime.Serialization;

// The client entities stand in for the server's Sytaro.Business.Entities on the wire, so their data
// contracts take the namespace the server's types have by default.
[assembly: ContractNamespace("http://schemas.datacontract.org/2004/07/Sytaro.Business.Entities", ClrNamespace = "Sytaro.Client.Entities")]
