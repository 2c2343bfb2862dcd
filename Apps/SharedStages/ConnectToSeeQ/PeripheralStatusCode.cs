/*
 * Lists the result codes of a peripheral check: OK is first, with value 0, and every later member
 * names a distinct failure.
 */
namespace Apps.SharedStages.ConnectToSeeQ
{
    public enum PeripheralStatusCode
    {
        OK,
        ReadFileFailed,         
        FieldMissingOrEmpty,    
        ProviderMissing,        
        IpAddressMissing,       
        InvalidSimImei,         
        InvalidApn,             
        LogTimeout,             
        AttachFailed,           
        RMCNotFound,            
        PPSNotFound,            
        GPSNoReception,         
        GyroError,              
        GyroOutOfBoundaries,    
    }

}
