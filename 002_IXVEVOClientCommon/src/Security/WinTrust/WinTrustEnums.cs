using System;

namespace Security.WinTrust
{
	/// <summary>
	/// Selects which union member the trust data carries; the values must match the native API.
	/// </summary>
	internal enum WinTrustDataChoice : uint
	{
		File = 1,
		Catalog = 2,
		Blob = 3,
		Signer = 4,
		Certificate = 5
	}

	/// <summary>
	/// Bit values passed to the native API unchanged, so they may be combined but must not be
	/// renumbered.
	/// </summary>
	[Flags]
	internal enum WinTrustDataProvFlags : uint
	{
		UseIe4TrustFlag = 0x00000001,
		NoIe4ChainFlag = 0x00000002,
		NoPolicyUsageFlag = 0x00000004,
		RevocationCheckNone = 0x00000010,
		RevocationCheckEndCert = 0x00000020,
		RevocationCheckChain = 0x00000040,
		RevocationCheckChainExcludeRoot = 0x00000080,
		SaferFlag = 0x00000100,     // Used by software restriction policies. Should not be used.
		HashOnlyFlag = 0x00000200,
		UseDefaultOsverCheck = 0x00000400,
		LifetimeSigningFlag = 0x00000800,
		CacheOnlyUrlRetrieval = 0x00001000, // affects CRL retrieval and AIA retrieval
		DisableMD2andMD4 = 0x00002000      // Win7 SP1+: Disallows use of MD2 or MD4 in the chain except for the root
	}

	internal enum WinTrustDataRevocationChecks : uint
	{
		None = 0x00000000,
		WholeChain = 0x00000001
	}

	/// <summary>
	/// Verify opens verification state that a later Close call must release.
	/// </summary>
	internal enum WinTrustDataStateAction : uint
	{
		Ignore = 0x00000000,
		Verify = 0x00000001,
		Close = 0x00000002,
		AutoCache = 0x00000003,
		AutoCacheFlush = 0x00000004
	}

	/// <summary>
	/// Values start at 1 because the native API defines them that way; 0 is not valid.
	/// </summary>
	internal enum WinTrustDataUIChoice : uint
	{
		All = 1,
		None = 2,
		NoBad = 3,
		NoGood = 4
	}

	internal enum WinTrustDataUIContext : uint
	{
		Execute = 0,
		Install = 1
	}
}
