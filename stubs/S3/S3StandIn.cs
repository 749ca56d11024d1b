// Stand-in for the S3 file server: serves one folder as a bucket on this machine, plain HTTP on
// port 80 and HTTPS on port 443 with a self-signed certificate for localhost. A host may make the
// next reply stall halfway, as a network does.
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

public static class S3StandIn
{
    /// <summary>Seconds that the next reply waits after the first half of its body; 0 for none.</summary>
    public static int StallNext;

    /// <summary>
    /// Starts serving GET /bucket/key as the file key under folder, or 404. The certificate is
    /// written as PEM to certificatePem, for a client that is to trust it.
    /// </summary>
    public static WebApplication Start(string folder, string bucket, string certificatePem)
    {
        X509Certificate2 certificate = SelfSigned();
        File.WriteAllText(certificatePem, certificate.ExportCertificatePem());

        WebApplicationBuilder builder = WebApplication.CreateSlimBuilder();
        builder.Logging.ClearProviders();
        builder.WebHost.ConfigureKestrel(kestrel =>
        {
            kestrel.ListenLocalhost(80);
            kestrel.ListenLocalhost(443, listen => listen.UseHttps(certificate));
        });
        WebApplication app = builder.Build();
        app.MapGet("/" + bucket + "/{**key}", async (HttpContext context, string key) =>
        {
            string path = Path.Combine(folder, key);
            if (!File.Exists(path))
            {
                context.Response.StatusCode = StatusCodes.Status404NotFound;
                return;
            }
            byte[] body = await File.ReadAllBytesAsync(path);
            context.Response.ContentLength = body.Length;
            // The headers go out before the body, as S3 sends them, and the body follows a moment
            // later, as over a real network: a client reads the headers alone.
            await context.Response.Body.FlushAsync();
            await Task.Delay(50);
            int stall = Interlocked.Exchange(ref StallNext, 0);
            await context.Response.Body.WriteAsync(body.AsMemory(0, body.Length / 2));
            await context.Response.Body.FlushAsync();
            await Task.Delay(stall * 1000);
            await context.Response.Body.WriteAsync(body.AsMemory(body.Length / 2));
        });
        app.Start();
        return app;
    }

    static X509Certificate2 SelfSigned()
    {
        using RSA key = RSA.Create(2048);
        CertificateRequest request = new CertificateRequest("CN=localhost", key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
        SubjectAlternativeNameBuilder names = new SubjectAlternativeNameBuilder();
        names.AddDnsName("localhost");
        request.CertificateExtensions.Add(names.Build());
        return request.CreateSelfSigned(DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddYears(1));
    }
}
