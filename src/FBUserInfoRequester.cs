/*
 * Fetches the current user's age range and gender from the Graph "me" node through
 * FBRequestsHelper and reduces each to plain strings. Failures are logged by
 * ProcessGraphRequestFailedHandler and still answered through the handler. The fallback is empty
 * strings for age range and "unknown" for gender.
 */
using System;
using System.Collections.Generic;
using log4net;

using IxleNor;

public class FBUserInfoRequester
{
	private FBUserInfoRequester(){}
	
	private static ILog LOG = LogManager.GetLogger(typeof(FBUserInfoRequester));
	
    private static FBUserInfoRequester s_instance = null;
    /// <summary>
    /// Created on the first call and reused afterwards.
    /// </summary>
    public static FBUserInfoRequester GetInstance()
    {
        if( s_instance == null ) 
		{
			s_instance = new FBUserInfoRequester();
		}
        return s_instance;
    }

    private const string m_genderFieldName = "gender";
    private const string m_ageRangeFieldName = "age_range";

    /// <summary>
    /// age_range is requested as a required field, so a reply without it goes to the error path.
    /// Inside it "min" is required and "max" optional. For example, {"min":21} yields ("21", null),
    /// and a missing min yields two empty strings.
    /// </summary>
    public void RequestAgeRange( Action<string, string> resultHandler )
    {
		LOG.Info( "RequestAgeRange" );

        const string ageRangeLowerField = "min";
        const string ageRangeUpperField = "max";
        
        FBRequestsHelper.instance.RequestProfileFields( 
			"me", 
			new [] { m_ageRangeFieldName }, 
			    delegate( Dictionary<string, object> result )
			    {
                    LOG.Info( "RequestAgeRange success" );

                    var ageRangeDictionary = ( Dictionary<string, object> )result[ m_ageRangeFieldName ];
                    if( ageRangeDictionary.ContainsKey( ageRangeLowerField ) )
                    {
                        string ageRangeLower = ageRangeDictionary[ ageRangeLowerField ].ToString();
                        string ageRangeUpper = ageRangeDictionary.ContainsKey( ageRangeUpperField ) ? ageRangeDictionary[ ageRangeUpperField ].ToString() : null;
                        resultHandler( ageRangeLower, ageRangeUpper );
                    }
					else
					{
						LOG.Info( "User fb age range is not set" );
						resultHandler( string.Empty, string.Empty );
					}
				},
				delegate(GraphRequestError error)
				{ 
					ProcessGraphRequestFailedHandler( error );				
                    resultHandler( string.Empty, string.Empty );					
				} 
		);		
    }

    /// <summary>
    /// No fields are requested, so gender is read from whatever the default "me" reply holds. A
    /// missing or non-string value gives "unknown".
    /// </summary>
    public void RequestGender( Action<string> resultHandler )
    {
		LOG.Info( "RequestGender" );

		const string genderUnknown = "unknown";

        FBRequestsHelper.instance.RequestProfileFields( 
			"me", 
			null, 
			    delegate( Dictionary<string, object> result )
			    {
					LOG.Info( "RequestGender success" );

                    if( result.ContainsKey( m_genderFieldName ) && result[ m_genderFieldName ] is string )
                    {
                        resultHandler( ( string )result[ m_genderFieldName ] );
                    }
					else 
					{
						LOG.Info( "Gender is not set" );
						resultHandler( genderUnknown );
					}
				},
				delegate(GraphRequestError error)
				{ 
					ProcessGraphRequestFailedHandler( error );				
				    resultHandler( genderUnknown );	
				} 
		);
    }

	/// <summary>
	/// NetworkError and Denieded are logged as warnings and every other code as an error. The
	/// callers supply their fallback result afterwards.
	/// </summary>
	private void ProcessGraphRequestFailedHandler( GraphRequestError error )
	{
		if( error.Code == GraphRequestError.ErrorCode.NetworkError ||
			error.Code == GraphRequestError.ErrorCode.Denieded)
		{
			LOG.WarnFormat( "FB user info request unexpectedly failed: code {0}, error message {1}", error.Code, error.ErrorDescription );		
		}
		else
		{
			LOG.ErrorFormat( "FB user info request unexpectedly failed: code {0}, error message {1}", error.Code, error.ErrorDescription );	
		}
	}	
}
