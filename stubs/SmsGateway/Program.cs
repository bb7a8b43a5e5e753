// Stand-in for the SMS gateway service that the SyveTo add-ins talk to: it keeps its state in
// memory and prints on its console what the real service would send by SMS.
SmsGateway.GatewayHost.Build(args).Run();
