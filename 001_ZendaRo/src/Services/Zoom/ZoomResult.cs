/*
 * Maps Zoom SDK error codes and auth result codes to the shared Result type. Codes that
 * ZoomService.IsZoomSuccess accepts give a null error; any other code gives its enum name as error
 * text. Two static instances cover success and service failure.
 */
using ZOOM_SDK_DOTNET_WRAP;

namespace ZendaRo.Services.Zoom
{
    public class ZoomResult : Result
    {
        public readonly static ZoomResult SuccessResult = new ZoomResult();
        public readonly static ZoomResult ServiceFailedResult = new ZoomResult(SDKError.SDKERR_SERVICE_FAILED);

        public ZoomResult() { }

        public ZoomResult(SDKError error) : base(
            ZoomService.IsZoomSuccess(error) ? null : error.ToString())
        { }

        public ZoomResult(AuthResult res) : base(
            ZoomService.IsZoomSuccess(res) ? null : res.ToString())
        { }

        public override string ToString()
        {
            return $"{nameof(ZoomResult)}: {ResultString}";
        }
    }
}
