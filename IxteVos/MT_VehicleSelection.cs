/*
 * Fetches the vehicle manufacturer and model catalogue and the details of one model from web
 * service requests, and turns the JSON replies into model lists. Each public method takes a shared
 * request object from the static WebServiceRequest.WebRequestsDict by request kind and calls
 * GetReply. On success it hands the reply to ParseJsonManufacturersAndModels or DeserializeArray.
 * Any other status leaves every out list null and passes that status back. Any exception thrown
 * while parsing becomes FatalError, again with every out list null.
 */
using DataLayer;
using SOLSANEX.SharedModels;
using Models;
using AlvoMex;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxteVos
{
    public class MT_VehicleSelection : IIxteVo
    {
        public MT_VehicleSelection()
        {
        }

        public RequestStatus_e GetManufacturersAndModels(out List<VehicleManufacturerAndModelsModel> manufacturerAndModelList, out List<EngineType> engineTypeList)
        {
            // get the manufacturers and models from the web service
            try
            {
                WebServiceRequest request = WebServiceRequest.WebRequestsDict[DataRequest_e.GetVehiclesManufacturersAndModels];
                RequestStatus_e returnValue = request.GetReply(out JToken jsonResult);
                
                // Only a Successful reply is parsed; every other status is returned unchanged with
                // null lists.
                if (returnValue == RequestStatus_e.Successful)
                {
                    // The reply token is parsed again as an object, so a reply that is not a JSON
                    // object throws here and ends as FatalError.
                    JObject json = JObject.Parse(jsonResult.ToString());
                    manufacturerAndModelList = ParseJsonManufacturersAndModels(json);
                    engineTypeList = DeserializeArray<EngineType>(json, "engineTypes");
                }
                else
                {
                    manufacturerAndModelList = null;
                    engineTypeList = null;
                }
                return returnValue;
            }
            catch (Exception)
            {
                manufacturerAndModelList = null;
                engineTypeList = null;
                return RequestStatus_e.FatalError;
            }
        }

        /// <summary>
        /// Fetches one model's variants, profiles and CAN messages. The reply must name the same
        /// manufacturer and model that were asked for.
        /// </summary>
        public RequestStatus_e GetVehicleInfo(VehicleManufacturerModel vehicleManufacturer, string model, 
                                              out List<VehicleInfo> vehicleInfoList,
                                              out List<Profile> profileList, out List<CanMessage> canMessageList)
        {
            try
            {
                // Prepare parameters and get responce
                Dictionary<string, string> requestParams = new Dictionary<string, string>
                    {
                        { "mnfid",     vehicleManufacturer.VehiclesManufacturerId.ToString() },
                        { "modelName", model}
                    };

                // The request object comes from a shared static dictionary, so SetParameters must
                // run before GetReply for these parameters to be sent.
                WebServiceRequest request = WebServiceRequest.WebRequestsDict[DataRequest_e.GetVehicleInfo];
                request.SetParameters(requestParams);
                RequestStatus_e returnValue = request.GetReply(out JToken result);
                if (returnValue == RequestStatus_e.Successful)
                {
                    JObject json = JObject.Parse(result.ToString());
                    // The reply must repeat the requested manufacturer and model. The model match
                    // is case-sensitive, so asking for "Golf" and getting "golf" back gives
                    // FatalError. A null model throws here and also ends as FatalError.
                    bool manufacturerCheck = vehicleManufacturer.VehiclesManufacturerId == (Guid)json["manufacturerID"];
                    bool modelCheck = model.Equals((string)json["model"]);
                    if (!manufacturerCheck || !modelCheck)
                    {
                        vehicleInfoList = null;
                        profileList = null;
                        canMessageList = null;
                        return RequestStatus_e.FatalError;
                    }
                    vehicleInfoList = new List<VehicleInfo>();
                    JArray v = (JArray)json["vehicleModelGroup"];
                    vehicleInfoList = DeserializeArray<VehicleInfo>(json, "vehicleModelGroup");

                    profileList = DeserializeArray<Profile>(json, "profiles");
                    canMessageList = DeserializeArray<CanMessage>(json, "canMessages");
                }
                else
                {
                    vehicleInfoList = null;
                    profileList = null;
                    canMessageList = null;
                }
                return returnValue;
            }
            catch (Exception)
            {
                vehicleInfoList = null;
                profileList = null;
                canMessageList = null;
                return RequestStatus_e.FatalError;
            }

        }

        /// <summary>
        /// Null or empty text gives 0, and "42" gives 42. Non-numeric text makes Convert.ToInt32
        /// throw a FormatException.
        /// </summary>
        private int ConvertToInt(string input)
        {
            if (String.IsNullOrEmpty(input))
            {
                return 0;
            }
            else
            {
                return Convert.ToInt32(input);
            }
        }

        /// <summary>
        /// Builds one new T per element of the named array and fills it with
        /// JsonConvert.PopulateObject. Properties missing from an element keep their default
        /// values. An empty array gives an empty list.
        /// </summary>
        protected static List<T> DeserializeArray<T>(JObject jsonObject, string arrayName) where T : new()
        {
            try
            {
                // A missing key gives a null token, so Count throws. A value that is not an array
                // makes the cast throw. In both cases the exception goes up to the public method's
                // catch.
                JArray arrayObject = (JArray)jsonObject[arrayName];
                List<T> genericObjectList = new List<T>();
                for (int i = 0; i < arrayObject.Count; i++)
                {
                    T genericObject = new T();
                    JsonConvert.PopulateObject(arrayObject[i].ToString(), genericObject);
                    genericObjectList.Add(genericObject);
                }
                return genericObjectList;
            }
            catch
            {
                throw;
            }
        }
        
        /// <summary>
        /// Turns the "manufacturers" array into one entry per manufacturer, each holding the models
        /// listed in its "vehicleModelGroup" array.
        /// </summary>
        protected List<VehicleManufacturerAndModelsModel> ParseJsonManufacturersAndModels(JObject json)
        {
            List<VehicleManufacturerAndModelsModel> manufacturerAndModelList = new List<VehicleManufacturerAndModelsModel>();
            JArray manufacturerArray = (JArray)json["manufacturers"];
            for (int i = 0; i < manufacturerArray.Count; i++)
            {
                // A manufacturerID that cannot convert to a Guid throws here, and the caller turns
                // that into FatalError.
                var currentManufacturer = new VehicleManufacturerModel()
                {
                    VehiclesManufacturerId = (Guid)manufacturerArray[i]["manufacturerID"],
                    ManufacturerName = (string)manufacturerArray[i]["manufacturerName"],
                    ManufacturerLogoPath = (string)manufacturerArray[i]["manufacturerLogoPath"]
                };
                List<VehicleInfo> modelsList = new List<VehicleInfo>();
                JArray v = (JArray)manufacturerArray[i]["vehicleModelGroup"];
                for (int j = 0; j < v.Count; j++)
                {
                    string modelName = (string)v[j]["modelName"];
                    // Each model entry gets only the manufacturer's id and the model name; its
                    // other fields keep their defaults. GetVehicleInfo fills in the full details
                    // for one model.
                    VehicleInfo modelToAdd = new VehicleInfo()
                    {
                        manufacturerID = currentManufacturer.VehiclesManufacturerId,
                        modelName = modelName
                    };
                    modelsList.Add(modelToAdd);

                }
                VehicleManufacturerAndModelsModel VehicleManufacturerAndModels = new VehicleManufacturerAndModelsModel();
                VehicleManufacturerAndModels.Manufacturer = currentManufacturer;
                VehicleManufacturerAndModels.VehicleInfo = modelsList;
                manufacturerAndModelList.Add(VehicleManufacturerAndModels);
                
            }

            return manufacturerAndModelList;
        }
    }
}
