/*
 * Installs a process-wide server certificate callback for .NET web requests that accepts a
 * certificate only when SSL reports no policy errors.
 */
using UnityEngine;

using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

public class InsecureSecurityCertificatePolicy
{
	// Accept only certificates without policy errors
	public static bool Validator(
		object sender,
		X509Certificate certificate,
		X509Chain chain,
		SslPolicyErrors policyErrors)
	{
		return policyErrors == SslPolicyErrors.None;
	}

	private static RemoteCertificateValidationCallback wf = null;

	public static void Instate()
	{
		// The delegate is built once and reused on every later Instate call.
		if (wf == null)
			wf = new RemoteCertificateValidationCallback(Validator);
		ServicePointManager.ServerCertificateValidationCallback = wf;
	}
}
