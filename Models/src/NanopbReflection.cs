/*
 * Holds a static protobuf file descriptor, built when the class initializes from embedded
 * descriptor bytes through protobuf's generated-code factory.
 */
using Google.Protobuf.Reflection;
public class NanopbReflection {

	/// <summary>File descriptor for nanopb.proto</summary>
	public static Google.Protobuf.Reflection.FileDescriptor Descriptor =
		Google.Protobuf.Reflection.FileDescriptor.FromGeneratedCode(
			new byte[] {
								
							},
			null,
			null);
}
