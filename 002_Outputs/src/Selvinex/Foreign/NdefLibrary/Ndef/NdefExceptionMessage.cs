/*
 * Names the error messages of the NDEF record and message code. No member has an explicit value,
 * so each takes its position from zero: ExInvalidCopy is 0 and ExTelNumberEmpty is 31. Inserting a
 * member shifts every later value.
 */
namespace Selvinex.Foreign.NdefLibrary.Ndef
{
    using System.Resources;

    internal enum NdefExceptionMessage
    {
        ExInvalidCopy,
        ExLaunchAppArgumentsEmpty,
        ExLaunchAppPlatformLength,
        ExLaunchAppPlatformMissing,
        ExLaunchAppPlatformsEmpty,
        ExLaunchAppWpId,
        ExMailtoAddressEmpty,
        ExMailtoAddressNotValid,
        ExMessageBeginLate,
        ExMessageBeginMissing,
        ExMessageEndLate,
        ExMessageInvalidChunkedId,
        ExMessageInvalidChunkedType,
        ExMessageNoBeginOrEnd,
        ExMessagePartialChunk,
        ExMessageUnexpectedEnd,
        ExNearSpeakLanguageWrongLength,
        ExNearSpeakNoCloudId,
        ExNearSpeakNoLanguage,
        ExNearSpeakNoText,
        ExNokiaAccessoriesProductEmpty,
        ExNokiaAccessoriesSerialEmpty,
        ExNokiaAccessoriesSerialFormat,
        ExRawUriNoAbbreviation,
        ExRecordNoType,
        ExRecordUnchangedId,
        ExRecordUnchangedTypeName,
        ExSmsBodyEmpty,
        ExSmsNumberEmpty,
        ExSocialNoUser,
        ExSpUriEmpty,
        ExTelNumberEmpty,
    }
}
