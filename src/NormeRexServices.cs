using System;
using NormeRex.NormeRexWebService;

public class NormeRexServices
{
    /// <summary>
    /// A callback delegate that gets called on function failure.
    /// </summary>
    public delegate void CompletedError(string error);
    /// <summary>
    /// A callback delegate that gets called on function success.
    /// </summary>
    public delegate void CompletedSuccess();
    /// <summary>
    /// A callback delegate that gets called on Test Client Service function success.
    /// </summary>
    public delegate void CompletedTestClientSuccess(bool canUse, string userMessage, string urlToVisit);
    /// <summary>
    /// A callback delegate that gets called with the result's address on Calculate function success.
    /// </summary>
    public delegate void CompletedCalculateSuccess(string resultAddress);

    /// <summary>
    /// Every public call replaces these. A completion handler therefore reports through the
    /// callbacks given to the most recent call.
    /// </summary>
    CompletedSuccess completedSuccess;
    CompletedError completedError;
    CompletedTestClientSuccess completedTestClientSuccess;
    CompletedCalculateSuccess completedCalculateSuccess;

    /// <summary>
    /// Validates the specified service address and tweaks it so that it is web service-ready.
    /// </summary>
    /// <param name="serviceAddress"><para>The service address to validate.</para></param>
    /// <returns>
    /// A service address suitable for sending to a web service.
    /// </returns>
    public string ValidateServiceAddress(string serviceAddress)
    {
        serviceAddress = serviceAddress.ToLower();
        serviceAddress = serviceAddress.TrimEnd('/');
        // An address with no scheme is given https.
        if (!serviceAddress.StartsWith("http://")
            && !serviceAddress.StartsWith("https://"))
        {
            serviceAddress = "https://" + serviceAddress;
        }
        return serviceAddress;
    }

    /// <summary>
    /// Takes a service address string and tries to create a suitable 
    /// <see cref="NormeRexWebService"/> object from it.
    /// </summary>
    /// <param name="serviceAddress">
    /// The web service to test, including "Http://" or "Https://" and the service name 
    /// e.g.:
    /// "http://example.com/NormeRexWebService".
    /// </param>
    /// <returns>A ready-to-use web service, or null if there was a problem.</returns>
    public NormeRexWebService BuildNormeRexWebService(string serviceAddress)
    {
        if (string.IsNullOrEmpty(serviceAddress) && completedError != null)
        {
            completedError.Invoke("The Service Address has not been specified.");
            return null;
        }
        try
        {
            // A UriFormatException raised while building the proxy is reported as an invalid
            // address.
            NormeRexWebService service =
                new NormeRexWebService()
                    {
                        Url = serviceAddress + "/NormeRexWebService.asmx"
                    };
            return service;
        }
        catch (UriFormatException)
        {
            if (completedError != null)
            {
                completedError.Invoke("The Service Address is not valid.");
            }
        }
        // Null tells the caller that the error callback, if one is set, has already run.
        return null;
    }


    /// <summary>
    /// Tests the serviceAddress parameter to see if it is a valid web service. Calls one of the 
    /// callbacks afterwards with the relevant results.
    /// </summary>
    /// <param name="completedTestClientSuccess">The callback to be called on success.</param>
    /// <param name="completedError">The callback to be called on failure.</param>
    public void TestClientVersion(string serviceAddress,
        CompletedTestClientSuccess completedTestClientSuccess,
        CompletedError completedError)
    {
        this.completedTestClientSuccess = completedTestClientSuccess;
        this.completedError = completedError;
        NormeRexWebService service = BuildNormeRexWebService(serviceAddress);
        if (service == null) return;
        service.TestClientVersionCompleted 
            += new TestClientVersionCompletedEventHandler(request_TestClientVersionCompleted);
        Version v = Connect.Model.Version;
        // The server decides from this client name and the four version parts (major, minor,
        // build, revision) whether this client may be used.
        service.TestClientVersionAsync("Excel Add-In",
                                       v.Major, v.Minor, v.Build, v.Revision);
    }

    void request_TestClientVersionCompleted(object sender, TestClientVersionCompletedEventArgs e)
    {
        if (e.Error != null)
        {
            if (completedError != null)
            {
                // This message prefix means the address returned a web page instead of the SOAP
                // service, so a plainer message is sent instead.
                if (e.Error.Message.StartsWith("Client found response content type of 'text/html', "
                    + "but expected 'text/xml'"))
                {
                    completedError.Invoke("The service address is not a NormeRex server.");
                    return;
                }
                completedError.Invoke(e.Error.Message);
            }
        }
        else
        {
            // The server reports errors inside the result string. Remove(0, 6) drops the
            // six-character "error:" prefix, e.g. "error: bad id" becomes "bad id".
            if (e.Result.Contains("error:"))
            {
                string error = e.Result.Remove(0, 6).Trim();
                completedError.Invoke(error);
            }
            else
            {
                if (completedTestClientSuccess != null)
                {
                    // The result text is passed on as the user message.
                    completedTestClientSuccess.Invoke(e.canUse, e.Result, e.urlToVisit);
                }
            }
        }
    }

    /// <summary>
    /// Overload that unpacks a saved user. The GUID is sent in its string form.
    /// </summary>
    public void GetAssayList(NormeRex.XMLConfig.User user, CompletedSuccess completedSuccess, CompletedError completedError)
    {
        GetAssayList(user.ServiceAddress, user.GUID.ToString(), user.Name,
            user.Password, completedSuccess, completedError);
    }

    /// <summary>
    /// Overloaded method
    /// </summary>
    public void GetAssayList(string serviceAddress, string id,
        string userName, string password,
        CompletedSuccess completedSuccess,
        CompletedError completedError)
    {
        this.completedSuccess = completedSuccess;
        this.completedError = completedError;
        NormeRexWebService service = BuildNormeRexWebService(serviceAddress);
        if (service == null) return;
        service.GetAssayListCompleted
            += new GetAssayListCompletedEventHandler(request_GetAssayListCompleted);
        service.GetAssayListAsync(id, userName, password);
        // Set once the request is under way; the completion handler clears it.
        Connect.Model.Application.StatusBar = "Getting assay list from " + serviceAddress;
    }

    /// <summary>
    /// Gets called after the GetAssaysList function
    /// </summary>
    void request_GetAssayListCompleted(object sender, GetAssayListCompletedEventArgs e)
    {
        // Cleared first, so the progress message goes away on every outcome.
        Connect.Model.Application.StatusBar = false;

        if (e.Error != null)
        {
            if (completedError != null)
            {
                if (e.Error.Message.StartsWith("Client found response content type of 'text/html', "
                    + "but expected 'text/xml'"))
                {
                    completedError.Invoke("The service address is not a NormeRex server.");
                    return;
                }

                completedError.Invoke(e.Error.Message);
            }
        }
        else
        {
            if (e.Result.Contains("error:"))
            {
                string error = e.Result.Remove(0, 6).Trim();
                completedError.Invoke(error);
                return;
            }
            else if (e.Result.Contains("assaylist:"))
            {
                // Everything after the "assaylist:" marker goes to PopulateAssaysList. A reply
                // with neither marker still counts as success.
                string list = e.Result.Replace("assaylist:", "").Trim();
                Connect.Model.PopulateAssaysList(list);
            }
            if (completedSuccess != null)
            {
                completedSuccess.Invoke();
            }
        }
    }

    /// <summary>
    /// Sends the data to be calculated with the assay. Calls one of the callbacks afterwards.
    /// </summary>
    public void Calculate(NormeRex.XMLConfig.User user, int assayID, string data,
        CompletedCalculateSuccess completedCalculateSuccess, CompletedError completedError)
    {
        // These callbacks replace those of any earlier call on this instance.
        this.completedCalculateSuccess = completedCalculateSuccess;
        this.completedError = completedError;
        NormeRexWebService service = BuildNormeRexWebService(user.ServiceAddress);
        if (service == null) return;
        service.CalculateCompleted += new CalculateCompletedEventHandler(request_CalculateCompleted);
        service.CalculateAsync(user.GUID.ToString(), user.Name, user.Password, assayID, data);
    }

    void request_CalculateCompleted(object sender, CalculateCompletedEventArgs e)
    {
        if (e.Error != null)
        {
            completedError.Invoke(e.Error.Message);
        }
        else if (e.Result.Contains("error:"))
        {
            completedError.Invoke(e.Result.Remove(0, 6).Trim());
        }
        else
        {
            // On success the result string is the address of the calculation result.
            completedCalculateSuccess.Invoke(e.Result);
        }
    }
}
