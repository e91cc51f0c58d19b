/*
 * Each named result is a distinct single bit, so outcomes combine with OR. For example,
 * HeaderSuccess | DataSuccess is 0x000A, and NoResult (zero) means no bit is set.
 */
using System;

namespace Selvinex.Flash
{
	//****************************************************************************************
	// Enumeration for flash command results.
	//****************************************************************************************
	[Flags()]
	internal enum FlashProtocolCommandResult
	{
		NoResult       = 0x0000,
		FeedbackReceipt= 0x0001,
		HeaderSuccess  = 0x0002,
		HeaderFailure  = 0x0004,
		DataSuccess    = 0x0008,
		DataFailure    = 0x0010,
		FlashSuccess   = 0x0020,
		FlashFailure   = 0x0040,
		RequestSuccess = 0x0080,
		ReadSuccess    = 0x0100,
		ReadFailure    = 0x0200,
		MemorySuccess  = 0x0400,
		MemoryFailure  = 0x0800
	}
}
