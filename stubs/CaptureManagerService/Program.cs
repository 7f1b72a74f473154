// A stand-in for the BELVIZA CaptureManager service, so that the test client has something to call.
// It serves ICaptureManager over SOAP 1.1 at /CaptureManager.svc and keeps its state in memory. It drives no device
// and runs no workflow: Execute turns the parameters set since the load into the results; the device names come
// from appsettings.json; it holds no product key and makes none.
using Calbevex.BELVIZA.API;
using CaptureManagerService;
using SoapCore;

var builder = WebApplication.CreateBuilder(args);
builder.Services.AddSoapCore();
builder.Services.AddSingleton<ICaptureManager, CaptureManagerStandIn>();
var app = builder.Build();
((IApplicationBuilder)app).UseSoapEndpoint<ICaptureManager>("/CaptureManager.svc", new SoapEncoderOptions(), SoapSerializer.DataContractSerializer);
app.Run();
