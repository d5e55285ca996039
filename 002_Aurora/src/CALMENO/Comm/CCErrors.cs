/*
 * Turns a numeric status code into a fixed English sentence that describes it, for display or
 * logging. The int overload reads the number as a CCStatus value and runs it through one large
 * switch, in which each listed status has its own literal message. The CCStatus overload converts
 * its argument back to int and calls the int overload, so both use the same table. A number that
 * matches no case label yields an 'Unknown error code' sentence quoting the number, while the
 * reserved labels yield an empty string. The class keeps no fields, so each result depends only on
 * the argument and calls need no particular order.
 */
using System;

namespace CALMENO.Comm {
	/// <summary>
	/// Every member is static and reads no stored state, so nothing has to be constructed or set up
	/// before either overload is called.
	/// </summary>
	public class CCErrors
	{
	   /// <summary>
         /// Gets the string representation of the CCStatus code that was passed in.
      /// </summary>
      /// <param name="errno">numeric value for CCStatus error code.</param>
      public static string getErrorMessage( int errno )
      {
         // Starts empty, but the switch below assigns msg in every branch, default included. The
         // returned text therefore always comes from one of those bodies, unless the early return
         // in the catch block is taken.
         string msg = String.Empty;

         // stat is the same number viewed as a CCStatus. Casting an int to an enum does not check
         // that a member with that value exists. For an int-based CCStatus, a number that no
         // member names still reaches the switch and lands in default.
         CCStatus stat;
         try {
            stat = (CCStatus) errno;
         } catch ( Exception ) {
            // Uses the same wording as the default branch, so a caller sees one format for an
            // unrecognised number whichever path produced it. The number is written in plain
            // decimal form.
            msg = "Unknown error code '" + errno.ToString() + "'";
            return msg;
         }

         // Case labels are compared by value, so the order of the blocks does not change any
         // result. C# requires every label in one switch to be a distinct constant, so two
         // CCStatus members that share a number cannot both be listed here without a compile
         // error. A CCStatus member that gets no label here is not rejected: it falls to default
         // and is reported as an unknown code with its number.
         switch( stat ) {
            // Each case body only sets msg and then breaks out. C# does not let control fall from
            // one non-empty case into the next, which is why every body ends in break. Only empty
            // labels stacked directly above a body, as with the reserved codes further down, share
            // that body.
            case CCStatus.NULL_FUNCTION_POINTER:
               msg = "A null function pointer was encountered.";
               break;
            case CCStatus.EXCEPTION:
               msg = "A C++ or O.S. exception occurred and was converted to an error.";
               break;
            // Success statuses are translated too: OK_NOOP and OK return ordinary sentences just
            // like the failures. A non-empty result therefore says nothing about whether the
            // operation failed. Callers that need that distinction must test the status value
            // itself, not the text.
            case CCStatus.OK_NOOP:
               msg = "No operation taken.";
               break;
            case CCStatus.UNSPECIFIED_ERROR:
               msg = "An unspecified error has occurred.";
               break;
            case CCStatus.OK:
               msg = "Operation successful.";
               break;
            // These codes describe an engine or remote server that cannot be reached or will not
            // accept work at the moment. Their messages name no host, because this method receives
            // only the number. Any detail about which server failed has to be logged by the caller
            // alongside the text.
            case CCStatus.NOT_ACCEPTING_EVENTS:
               msg = "The engine is currently not accepting events.";
               break;
            case CCStatus.ENGINE_SERVER_NOT_REACHEABLE:
               msg = "The engine is unreachable.";
               break;
            case CCStatus.ENGINE_NOT_RUNNING_ON_SERVER:
               msg = "The engine is not running on the specified server.";
               break;
            case CCStatus.INVALID_VERSION:
               msg = "The schema version is invalid.";
               break;
            case CCStatus.INVALID_SIGNATURE:
               msg = "The signature is invalid.";
               break;
            case CCStatus.UNREGISTERED_SERVER:
               msg = "The local server is not registered with the remote server that it is trying to communicate with.";
               break;
            // BAD_RECORD, UNABLE_TO_SERVICE_REQUEST and INVALID_CMDNAME reject a record, a request
            // or a command name. Like the rest, their text does not say which record or command
            // was meant, since only the number is passed in.
            case CCStatus.BAD_RECORD:
               msg = "The record data is invalid.";
               break;
            case CCStatus.UNABLE_TO_SERVICE_REQUEST:
               msg = "Unable to service the request at this time.";
               break;
            case CCStatus.INVALID_CMDNAME:
               msg = "The command name is invalid.";
               break;
            case CCStatus.OS_FUNCTION_FAILED:
               msg = "An OS function has failed.";
               break;
            // The pointer and buffer codes report problems with input arguments, and the messages
            // give only the kind of problem. For example, INVALID_BUF_TOO_SMALL yields 'Buffer
            // size is too small.' with no required size, because no size reaches this method.
            case CCStatus.INVALID_NULL_POINTER:
               msg = "Invalid null pointer.";
               break;
            case CCStatus.INVALID_BUF_SIZE_ZERO:
               msg = "Invalid buffer size.";
               break;
            case CCStatus.INVALID_BUF_TOO_SMALL:
               msg = "Buffer size is too small.";
               break;
            case CCStatus.INVALID_INPUT_PARAM:
               msg = "An input parameter value is invalid.";
               break;
            // Directory-service codes, named with the DS_ prefix, start here but are not kept in
            // one block. More of them appear later among the file-system, authentication and
            // schema codes. Because label order does not matter, a new DS_ code can go anywhere in
            // the switch, but searching for the prefix is the only way to see them all.
            case CCStatus.DS_OBJECT_NOT_FOUND:
               msg = "Directory Services object could not be found.";
               break;
            case CCStatus.DS_ATTRIBUTE_NOT_FOUND:
               msg = "Object attribute could not be found.";
               break;
            case CCStatus.DS_ATTRIBUTE_TOO_MANY_VALUES:
               msg = "Object attribute has too many values.";
               break;
            case CCStatus.DS_ATTRIBUTE_NOT_IN_CLASS_DEF:
               msg = "Object attribute is not in the class definition.";
               break;
            case CCStatus.DS_ATTRIBUTE_NOT_IN_SCHEMA:
               msg = "Object attribute could not be found in the schema.";
               break;
            case CCStatus.DS_CLASS_NOT_IN_SCHEMA:
               msg = "Object class could not be found in the schema.";
               break;
            case CCStatus.MEM_ALLOC_FAILED:
               msg = "Failed to allocate memory.";
               break;
            case CCStatus.DS_CLASS_NOT_SUPPORTED:
               msg = "Directory Services object class is not supported.";
               break;
            case CCStatus.DS_ATTRIBUTE_NOT_SUPPORTED:
               msg = "Directory Services attribute is not supported.";
               break;
            case CCStatus.DS_SYNTAX_NOT_SUPPORTED:
               msg = "Directory Services syntax is not supported.";
               break;
            case CCStatus.DS_WRONG_SYNTAX:
               msg = "Directory Services encountered an incorrect syntax.";
               break;
            // File-system codes with the FS_ prefix are also spread across the switch. They are
            // mixed with path and volume codes that have no prefix, such as PATH_UNREACHABLE and
            // NO_MORE_VALID_PATHS.
            case CCStatus.FS_ERROR_PATH_ALREADY_EXISTS:
               msg = "File system path already exists.";
               break;
            case CCStatus.FS_ERROR_PATH_NOT_FOUND:
               msg = "File system path could not be found.";
               break;
            case CCStatus.PATH_UNREACHABLE:
               msg = "One or more paths are unreachable.";
               break;
            case CCStatus.NO_VOLUME_INFORMATION:
               msg = "Volume information could not be obtained.";
               break;
            case CCStatus.NO_MORE_VALID_PATHS:
               msg = "There are no more valid paths.";
               break;
            case CCStatus.FS_ERROR_PARENT_NOT_FOUND:
               msg = "File system parent could not be found.";
               break;
            case CCStatus.FS_UNABLE_TO_OPEN_FILE:
               msg = "Unable to open file.";
               break;
            // License checks give parsing, expiry, a tree-name mismatch and a product-name
            // mismatch each their own status. The message alone therefore tells the reader which
            // check rejected the license.
            case CCStatus.UNABLE_TO_PARSE_LICENSE_FILE:
               msg = "Unable to parse license file.";
               break;
            case CCStatus.LICENSE_EXPIRED:
               msg = "The license has expired.";
               break;
            case CCStatus.LICENSE_TREE_MISMATCH:
               msg = "The license does not match the tree name.";
               break;
            case CCStatus.LICENSE_PRODUCT_NAME_MISMATCH:
               msg = "The license does not match the product name.";
               break;
            case CCStatus.DS_TOP_OF_TREE:
               msg = "Directory Services is at the top of the tree.";
               break;
            case CCStatus.FS_CREATE_DIRECTORY_FAILED:
               msg = "Unable to create specified directory.";
               break;
            case CCStatus.FS_COPY_FILE_FAILED:
               msg = "File copy failed.";
               break;
            case CCStatus.DS_MULTIPLE_OBJECTS_RETURNED:
               msg = "Directory Services found multiple objects matching the criteria.";
               break;
            case CCStatus.BAD_DATA:
               msg = "The data is invalid.";
               break;
            case CCStatus.INVALID_ACTION_TYPE:
               msg = "Invalid action type specified.";
               break;
            case CCStatus.FS_ERROR_MISSING_PARENT:
               msg = "File system parent is missing.";
               break;
            case CCStatus.DS_UNSPECIFIED_ERROR:
               msg = "Unknown Directory Services error has occurred.";
               break;
            case CCStatus.DS_OBJECT_ALREADY_EXISTS:
               msg = "Directory Services object already exists.";
               break;
            case CCStatus.DS_UNKNOWN_SYNTAX:
               msg = "Directory Services syntax is unknown.";
               break;
            case CCStatus.DS_ATTRIBUTE_ALREADY_EXISTS:
               msg = "Directory Services attribute already exists.";
               break;
            case CCStatus.FS_ERROR_FILE_ALREADY_EXISTS:
               msg = "File already exists.";
               break;
            case CCStatus.FS_ERROR_FILE_NOT_FOUND:
               msg = "File could not be found.";
               break;
            case CCStatus.SECURITY_ACCESS_DENIED:
               msg = "Access denied due to insufficient rights.";
               break;
            case CCStatus.DS_OPERATION_NOT_ALLOWED:
               msg = "Directory Services operation not allowed.";
               break;
            case CCStatus.DS_OPERATION_NOT_SUPPORTED:
               msg = "Directory Services operation not supported.";
               break;
            case CCStatus.MISSING_COMMAND:
               msg = "An error has occurred due to a missing command.";
               break;
            case CCStatus.USER_NOT_UNIQUE:
               msg = "The username entered is not unique.";
               break;
            case CCStatus.INVALID_TOKEN:
               msg = "Authentication failed with invalid token.";
               break;
            // NO_PENDING_EVENT and the two bucket codes concern reading queued or stored data. The
            // text for END_OF_BUCKET reports that the end of the data has been reached, not that
            // anything went wrong.
            case CCStatus.NO_PENDING_EVENT:
               msg = "The requested pending event is no longer in the queue.";
               break;
            case CCStatus.BUCKET_ERROR:
               msg = "Error encountered while retrieving the requested information.";
               break;
            case CCStatus.END_OF_BUCKET:
               msg = "The end of bucket data has been reached.";
               break;
            // Several task and mutex codes describe a condition rather than a failure.
            // TASK_INTERRUPTED says the task can be restarted, and MUTEX_ABANDONED says the mutex
            // was in fact obtained but the data it guards may be inconsistent. The text is
            // returned the same way as for hard errors, so deciding how severe each one is stays
            // with the caller.
            case CCStatus.TASK_INTERRUPTED:
               msg = "A task is in an interrupted state and can be restarted.";
               break;
            case CCStatus.TASK_ABORTED:
               msg = "A task is in an aborted state.";
               break;
            case CCStatus.MUTEX_TIMEOUT:
               msg = "Timeout occurred while waiting for a mutex to be obtained.";
               break;
            case CCStatus.MUTEX_ABANDONED:
               msg = "An abandoned mutex was obtained successfully: protected data may be inconsistent.";
               break;
            case CCStatus.TASK_INITIAL_STATE:
               msg = "A task is in its initial state: worker thread might not yet have been created.";
               break;
            case CCStatus.NO_SUCH_TASK:
               msg = "The specified task does not exist.";
               break;
            case CCStatus.TASKLIST_LOCK_FAILED:
               msg = "The task list could not be locked.";
               break;
            case CCStatus.TASKITEM_LOCK_FAILED:
               msg = "The task item could not be locked.";
               break;
            case CCStatus.TASKMGR_NOT_RUNNING:
               msg = "The task manager is not running.";
               break;
            case CCStatus.TASKID_ALREADY_EXISTS:
               msg = "The specified task ID already exists.";
               break;
            case CCStatus.MUTEX_NULL:
               msg = "The mutex handle is null.";
               break;
            // The two ticket codes separate a ticket number that was never valid from one that has
            // expired. Both refer to aborting multiple events.
            case CCStatus.INVALID_TICKET_NUMBER:
               msg = "Ticket number of multiple event abort is invalid.";
               break;
            case CCStatus.EXPIRED_TICKET_NUMBER:
               msg = "Ticket number of multiple event abort has expired.";
               break;
            case CCStatus.MANGEMENT_ACTION_IN_PROGRESS:
               msg = "A management action is currently in progress.";
               break;
            case CCStatus.OBJECT_NOT_CATALOGUED:
               msg = "Object not found in the database.";
               break;
            // DIR_SKIPPED reports a partial result: the storage report was collected, and only
            // some subdirectories were left out.
            case CCStatus.DIR_SKIPPED:
               msg = "One or more subdirectories skipped during storage report collection.";
               break;
            // DOWNLEVEL_CLIENT and DS_INVALID_VERSION both concern version checks. The first
            // rejects an admin client as too old, and the second rejects the directory's version
            // or functional level.
            case CCStatus.DOWNLEVEL_CLIENT:
               msg = "Admin client version is too old to support.";
               break;
            case CCStatus.DS_INVALID_VERSION:
               msg = "Directory Services version or functional level is not valid.";
               break;
            // The four SHARE_ codes separate four cases: a name that already exists, a missing
            // share, a resource that cannot be shared, and a share type that is invalid or does
            // not match an existing share.
            case CCStatus.SHARE_ALREADY_EXISTS:
               msg = "The specified file share name already exists.";
               break;
            case CCStatus.SHARE_NOT_FOUND:
               msg = "The specified file share does not exist.";
               break;
            case CCStatus.SHARE_RESOURCE_INVALID:
               msg = "The specified resource is of a type that cannot be shared.";
               break;
            case CCStatus.SHARE_TYPE_INVALID:
               msg = "The specified share type is either mismatched with an existing share's type or is invalid.";
               break;
            case CCStatus.STANDALONE_SERVER:
               msg = "The system is not a member of a domain.";
               break;
            case CCStatus.DS_OBJECT_INVALID:
               msg = "The object in Directory Services has a class or attribute mismatch and is not valid.";
               break;
            // UNABLE_TO_DELEGATE_TASK is a separate status from AGENT_UNABLE_TO_DELEGATE_TASK in
            // the agent group near the end. The two have different texts, so the status chosen
            // where the error arose decides what the user reads.
            case CCStatus.UNABLE_TO_DELEGATE_TASK:
               msg = "The task could not be delegated to a agent.";
               break;
            case CCStatus.FS_ERROR_PATH_OVERLAP:
               msg = "The source and target paths overlap each other in some way.";
               break;
            case CCStatus.RECURSION_TOO_DEEP:
               msg = "A recursive routine has recursed into itself too many times.";
               break;
            // The two too-long codes name the MAX_PATH limit in their text. No length is measured
            // here; the message only restates the condition that the status stands for.
            case CCStatus.FS_ERROR_FILENAME_TOO_LONG:
               msg = "A file name was specified that exceeds the MAX_PATH value.";
               break;
            case CCStatus.FS_ERROR_PATHNAME_TOO_LONG:
               msg = "A path name was specified that exceeds the MAX_PATH value.";
               break;
            // The bind-failure text covers two causes at once: retries used up, or a non-transient
            // error. The message cannot tell which of the two occurred.
            case CCStatus.DS_BIND_FAILED:
               msg = "Directory Services bind failed after either the retry limit was reached or a non-transient error occurred.";
               break;
            case CCStatus.DOMAIN_MISMATCH:
               msg = "There is a mismatch between two domain names in one of the following namespaces: FDN, DNS or NT.";
               break;
            case CCStatus.DS_SERVER_UNAVAILABLE:
               msg = "The Directory Services server was unavailable and could not service a request.";
               break;
            case CCStatus.INVALID_STRING_ENCODING:
               msg = "A string value is not properly encoded.";
               break;
            case CCStatus.FS_IO_ERROR:
               msg = "An I/O error occurred while reading or write a file.";
               break;
            case CCStatus.FS_READ_ONLY:
               msg = "An attempt was made to write to a read-only file or resource";
               break;
            case CCStatus.STALE_DATA:
               msg = "Data that was being held in memory is stale and may not be accurate.";
               break;
            case CCStatus.FS_DELETE_FILE_FAILED:
               msg = "File delete failed.";
               break;
            // INVALID_CONFIG and MISSING_CONFIG separate configuration that is present but wrong
            // from configuration that is absent.
            case CCStatus.INVALID_CONFIG:
               msg = "Configuration data is invalid.";
               break;
            case CCStatus.MISSING_CONFIG:
               msg = "Configuration data is missing.";
               break;
            // Reserved codes are listed explicitly with an empty message instead of being left to
            // default. A reserved code therefore returns an empty string, not the 'Unknown error
            // code' sentence, and an empty result lets a caller tell a reserved value from a
            // number CCStatus does not name. Both labels share this one body because empty labels
            // stacked together run the first statement that follows them.
            case CCStatus.RESERVED_108:
            case CCStatus.RESERVED_109:
               msg = "";
               break;
            // The three CCS codes carry a 'CCS - ' prefix inside the literal itself. No logic here
            // adds that prefix, so a new code in that group needs it written into its own message.
            case CCStatus.CCS_CANT_CREATE:
               msg = "CCS - Could not create a new network interface.";
               break;
            case CCStatus.CCS_CANT_OPEN:
               msg = "CCS - Could not open a connection.";
               break;
            case CCStatus.CCS_CANT_POST:
               msg = "CCS - Could not send a POST request.";
               break;
            // Eight more reserved labels share one body and, like the pair above, return an empty
            // string. To give one of them a real message, move it out into its own case body,
            // because a label can belong to only one body.
            case CCStatus.RESERVED_113:
            case CCStatus.RESERVED_114:
            case CCStatus.RESERVED_115:
            case CCStatus.RESERVED_116:
            case CCStatus.RESERVED_117:
            case CCStatus.RESERVED_118:
            case CCStatus.RESERVED_119:
            case CCStatus.RESERVED_120:
               msg = "";
               break;
            // UNSUPPORTED_OS_PLATFORM means the platform was recognised but is not supported.
            // UNKNOWN_OS_PLATFORM means it could not be identified at all.
            case CCStatus.UNSUPPORTED_OS_PLATFORM:
               msg = "The OS platform is unsupported.";
               break;
            case CCStatus.UNKNOWN_OS_PLATFORM:
               msg = "The OS platform is unknown.";
               break;
            // UNABLE_TO_QUERY_TASK is the query counterpart of UNABLE_TO_DELEGATE_TASK. The
            // component unload and load codes after it separate the two directions of the same
            // operation.
            case CCStatus.UNABLE_TO_QUERY_TASK:
               msg = "The task could not be queried from an agent.";
               break;
            case CCStatus.UNABLE_TO_UNLOAD_COMPONENT:
               msg = "The component could not be unloaded.";
               break;
            case CCStatus.UNABLE_TO_LOAD_COMPONENT:
               msg = "The component could not be loaded.";
               break;
            case CCStatus.FS_ERROR_INVALID_FILE_NAME:
               msg = "The specified file or directory name is invalid.";
               break;
            case CCStatus.INVALID_MANAGEMENT_ACTION_SCOPE:
               msg = "The management action scope is invalid.";
               break;
            case CCStatus.INVALID_MANAGEMENT_ACTION_COMMAND:
               msg = "The management action command is invalid.";
               break;
            case CCStatus.UNABLE_TO_CONNECT_TO_SERVER:
               msg = "Unable to connect to server.";
               break;
            case CCStatus.TARGET_DOES_NOT_SUPPORT_COMPONENT:
               msg = "The target server does not support the component.";
               break;
            // Several codes refuse an action outside setup mode: setup-wizard login, schema
            // update, proxy account update, proxy rights update and license upload. Schema update,
            // proxy account update and proxy rights update also each have a separate failure code.
            // The text therefore tells a refusal because of the mode apart from an action that was
            // allowed but did not succeed.
            case CCStatus.SETUP_LOGIN_NOT_ALLOWED:
               msg = "Login to setup wizard not allowed while not in setup mode.";
               break;
            case CCStatus.SCHEMA_UPDATE_NOT_ALLOWED:
               msg = "Schema update not allowed while not in setup mode.";
               break;
            case CCStatus.SCHEMA_UPDATE_FAILURE:
               msg = "The schema update failed in setup mode.";
               break;
            case CCStatus.PROXY_UPDATE_NOT_ALLOWED:
               msg = "Proxy account update not allowed if not in setup mode.";
               break;
            case CCStatus.PROXY_UPDATE_FAILURE:
               msg = "The provisioning of the proxy account failed.";
               break;
            case CCStatus.PROXY_RIGHTS_UPDATE_NOT_ALLOWED:
               msg = "Proxy rights update not allowed if not in setup mode.";
               break;
            case CCStatus.PROXY_RIGHTS_OBJECT_NOT_FOUND:
               msg = "The proxy object for rights assignment was not found.";
               break;
            case CCStatus.PROXY_RIGHTS_UPDATE_FAILURE:
               msg = "The assignment of rights to the proxy account failed.";
               break;
            case CCStatus.UNABLE_TO_SET_RIGHTS:
               msg = "The engine was unable to set rights for an object.";
               break;
            case CCStatus.LICENSE_FILE_UPLOAD_NOT_ALLOWED:
               msg = "License file upload not allowed if not in setup mode.";
               break;
            case CCStatus.SERVER_LIST_NOT_AVAILABLE:
               msg = "The server list is not available.";
               break;
            case CCStatus.DATA_NOT_AVAILABLE:
               msg = "The requested data is not available.";
               break;
            case CCStatus.SRS_NOT_REGISTERED:
               msg = "The File Reporter Engine has not registered with the DSI service.";
               break;
            // The NETWORK_ codes separate four cases: a general communications error, a response
            // too large to receive, a network stack that has been shut down, and a missing
            // connection to the remote host.
            case CCStatus.NETWORK_COMM_ERROR:
               msg = "Network communications error has occurred.";
               break;
            // This message refers to the HTTP Content-Length header: the declared body length is
            // too large to receive into a single buffer.
            case CCStatus.NETWORK_CONTENT_TOO_LARGE:
               msg = "The HTTP Content-Length is too large to receive in a single buffer.";
               break;
            case CCStatus.NETWORK_SHUTDOWN:
               msg = "The network stack has been shutdown and is no longer valid.";
               break;
            case CCStatus.NETWORK_NOT_CONNECTED:
               msg = "There is no connection to the remote host.";
               break;
            case CCStatus.TASKITEM_NOT_VALID:
               msg = "The task item is not valid.";
               break;
            case CCStatus.FS_ERROR_NOT_A_LINK:
               msg = "Specified path or file is not a link.";
               break;
            case CCStatus.FS_ERROR_LINK_TARGET_MISSING:
               msg = "Link target is missing.";
               break;
            // NOT_IMPLEMENTED and the INVALID_ codes after it name what was rejected: an
            // unimplemented feature, or an invalid request, component, component operation, agent
            // operation or URI.
            case CCStatus.NOT_IMPLEMENTED:
               msg = "Feature or function has not yet been implemented.";
               break;
            case CCStatus.INVALID_REQUEST:
               msg = "The request is invalid.";
               break;
            case CCStatus.INVALID_COMPONENT:
               msg = "The component name is invalid.";
               break;
            case CCStatus.INVALID_OPERATION:
               msg = "The component operation is invalid.";
               break;
            case CCStatus.INVALID_AGENT_OPERATION:
               msg = "The agent operation is invalid.";
               break;
            case CCStatus.INVALID_URI:
               msg = "The URI value in the HTTP request is invalid.";
               break;
            // ILLOGICAL_CONDITION and FATAL_SIGNAL_LIMIT describe internal states. Their text
            // names no cause, so any detail about what led there has to be recorded where the
            // status arose.
            case CCStatus.ILLOGICAL_CONDITION:
               msg = "An illogical condition has occurred.";
               break;
            case CCStatus.FATAL_SIGNAL_LIMIT:
               msg = "The maximum number of fatal signals has been received.";
               break;
            // ALREADY_AUTHENTICATED and NOT_AUTHENTICATED are opposite session states. The first
            // message also tells the user to log out before authenticating again with new
            // credentials.
            case CCStatus.ALREADY_AUTHENTICATED:
               msg = "Existing credentials have already been authenticated.  Perform a logout before re-authenticating with new credentials.";
               break;
            case CCStatus.NOT_AUTHENTICATED:
               msg = "Not currently authenticated.";
               break;
            // Both COM messages speak of the current thread, since COM is initialised per thread.
            // A status reported on one thread therefore says nothing about COM on another.
            case CCStatus.COM_INITIALIZATION_FAILED:
               msg = "COM could not be initialized on the current thread.";
               break;
            case CCStatus.COM_NOT_INITIALIZED:
               msg = "COM has not been initialized on the current thread, but must be initialized to perform the requested operation.";
               break;
            case CCStatus.DS_NAME_TRANSLATION_FAILED:
               msg = "The requested name translation could not be performed.";
               break;
            case CCStatus.DS_TYPE_MISMATCH:
               msg = "There is a mismatch between Directory Services context types.";
               break;
            case CCStatus.DS_NOT_READY:
               msg = "Directory Services is not ready or is inaccessible on the local system.";
               break;
            case CCStatus.DS_REFERRAL:
               msg = "The Directory Services server returned a referral.";
               break;
            case CCStatus.SYNC_FAILURE:
               msg = "A failure occurred while using a synchronization mechanism.";
               break;
            case CCStatus.FS_CREATE_FILE_FAILED:
               msg = "Failed to create the specified file.";
               break;
            case CCStatus.FS_CREATE_LINK_FAILED:
               msg = "Failed to create the specified symbolic link or junction point.";
               break;
            case CCStatus.TASK_TYPE_BUSY:
               msg = "The specified task type is busy and no further tasks of this type may be created at this time.";
               break;
            // LIBRARY_LOAD_FAILED and LIBRARY_API_NOT_FOUND separate a library that could not be
            // loaded at run time from one that loaded but lacks the requested function.
            // LIBRARY_NOT_FOUND, further down, covers a library that could not be located at all.
            case CCStatus.LIBRARY_LOAD_FAILED:
               msg = "Failed to load a library via late binding.";
               break;
            case CCStatus.LIBRARY_API_NOT_FOUND:
               msg = "An API function could not be dynamically found in late-bound library.";
               break;
            // The NWXPLAT_ messages name an external client library environment and report that it
            // has failed, is misconfigured, or could not resolve a name. The text is fixed and
            // carries no detail returned by that library.
            case CCStatus.NWXPLAT_FUBAR:
               msg = "The Novell XPlat API Library environment is not functioning properly.  Either XTier or the Novell Client has failed or is misconfigured.";
               break;
            // NO_SECURITY_CONTEXT and SECURITY_CONTEXT_ALREADY_EXISTS concern the security context
            // used for impersonation. Later codes, such as SECURITY_CONTEXT_MISMATCH and the
            // impersonation and UAC variants, cover a context that exists but is the wrong one.
            case CCStatus.NO_SECURITY_CONTEXT:
               msg = "There is no security context to impersonate or to contain authenticated identity information.";
               break;
            case CCStatus.SECURITY_CONTEXT_ALREADY_EXISTS:
               msg = "Cannot change type of existing security context.";
               break;
            case CCStatus.NOT_SUPPORTED:
               msg = "The requested operation is not supported.";
               break;
            case CCStatus.DS_DOMAIN_NOT_FOUND:
               msg = "The specified domain does not exist, or no domain controllers are available for the domain.";
               break;
            case CCStatus.DS_SITE_NOT_FOUND:
               msg = "The specified site does not exist, or the computer does not belong to a site.";
               break;
            // AUTH_FAILED is the general case. The AUTH_FAILED_ codes that follow each name one
            // specific reason, such as a time or workstation restriction, an expired or locked-out
            // account, or an unreachable logon server, so the text can tell the user why a logon
            // was refused.
            case CCStatus.AUTH_FAILED:
               msg = "Authentication failed.";
               break;
            case CCStatus.AUTH_FAILED_RESTRICTION:
               msg = "Authentication failed due to an account restriction.";
               break;
            case CCStatus.AUTH_FAILED_TIME_RESTRICTION:
               msg = "Authentication failed due to a logon time restriction.";
               break;
            case CCStatus.AUTH_FAILED_LOCATION_RESTRICTION:
               msg = "Authentication failed due to a workstation or node restriction.";
               break;
            case CCStatus.AUTH_FAILED_ACCOUNT_EXPIRED:
               msg = "Authentication failed due to account expiration.";
               break;
            case CCStatus.AUTH_FAILED_LOGON_NOT_GRANTED:
               msg = "Authentication failed due to logon rights not being granted to the account.";
               break;
            case CCStatus.AUTH_FAILED_NO_LOGON_SERVER:
               msg = "Authentication failed due to server not reachable.";
               break;
            case CCStatus.AUTH_FAILED_PASSWORD_CHANGE_REQD:
               msg = "Authentication failed due to a password change required.";
               break;
            case CCStatus.AUTH_FAILED_ACCOUNT_LOCKED_OUT:
               msg = "Authentication failed due to account lockout.";
               break;
            case CCStatus.AUTH_FAILED_INSUFFICIENT_INFO:
               msg = "Authentication failed due to insufficient logon information.";
               break;
            case CCStatus.AUTH_FAILED_TRUST_ACCOUNT:
               msg = "Authentication failed due to attempted use of trust account.  Use a normal user account instead.";
               break;
            case CCStatus.AUTH_FAILED_FIREWALL_FAILED:
               msg = "Authentication failed due to an authentication firewall failure.";
               break;
            // The password codes split into two kinds: an invalid or ill-formed password, and the
            // reasons a password change was refused. Those reasons are a password that is too
            // short or too recent, a history conflict, a restriction, or a wrong old password.
            // PASSWORD_CANT_CHANGE, further down, adds the case where the user may not change the
            // password at all.
            case CCStatus.PASSWORD_INVALID:
               msg = "The specified password is invalid.";
               break;
            case CCStatus.PASSWORD_TOO_SHORT:
               msg = "The password change cannot be performed due to new password being too short.";
               break;
            case CCStatus.PASSWORD_TOO_RECENT:
               msg = "The password change cannot be performed due to current password not having reached minimum password age.";
               break;
            case CCStatus.PASSWORD_HISTORY_CONFLICT:
               msg = "The password change cannot be performed due to conflict with the password history.";
               break;
            case CCStatus.PASSWORD_RESTRICTION:
               msg = "The password change cannot be performed due to failure to meet a password restriction.";
               break;
            case CCStatus.PASSWORD_ILL_FORMED:
               msg = "The specified password is ill-formed.";
               break;
            case CCStatus.PASSWORD_WRONG:
               msg = "An incorrect old password was specified during a password change.";
               break;
            case CCStatus.AUTH_FAILED_LOGON_SERVER_CONFLICT:
               msg = "Authentication failed due to a logon server conflict.";
               break;
            case CCStatus.AUTH_FAILED_PASSWORD_EXPIRED:
               msg = "Authentication failed due to expired password.";
               break;
            case CCStatus.AUTH_FAILED_ACCOUNT_DISABLED:
               msg = "Authentication failed due to account disabled.";
               break;
            // AUTH_FAILED_MAX_LIMIT refers to the number of concurrent connections for the
            // account, not to a count of failed attempts.
            case CCStatus.AUTH_FAILED_MAX_LIMIT:
               msg = "Authentication failed due to maximum number of concurrent connections for this account.";
               break;
            case CCStatus.ACCOUNT_INVALID:
               msg = "The specified account name is invalid or could not be found.";
               break;
            // SEC_ELEVATION_REQD and the four SERVICE_ codes concern local privileges and the
            // Windows Service Control Manager. The service codes cover a service name that already
            // exists or is missing, and a service that is already running or not running.
            case CCStatus.SEC_ELEVATION_REQD:
               msg = "Elevated privileges are required to perform the specified action.";
               break;
            case CCStatus.SERVICE_ALREADY_EXISTS:
               msg = "The specified service name already exists in the Service Control Manager database.";
               break;
            case CCStatus.SERVICE_NOT_FOUND:
               msg = "The specified service name could not be found in the Service Control Manager database.";
               break;
            case CCStatus.SERVICE_ALREADY_RUNNING:
               msg = "The specified service is already running.";
               break;
            case CCStatus.SERVICE_NOT_RUNNING:
               msg = "The specified service is not running.";
               break;
            case CCStatus.PASSWORD_CANT_CHANGE:
               msg = "The password change cannot be performed due to user cannot change password.";
               break;
            // NO_ACCOUNT_MAPPING says an account name could not be mapped to a SID or object ID.
            // INVALID_OWNER and INVALID_PRIMARY_GROUP reject a principal as an object's owner or
            // primary group.
            case CCStatus.NO_ACCOUNT_MAPPING:
               msg = "The specified account name could not be mapped to a SID or object ID value.";
               break;
            case CCStatus.INVALID_OWNER:
               msg = "The specified security principal may not be assigned as the owner of this object.";
               break;
            case CCStatus.INVALID_PRIMARY_GROUP:
               msg = "The specified security principal may not be assigned as the primary group of this object.";
               break;
            case CCStatus.NO_SUCH_PRIVILEGE:
               msg = "The specified privilege does not exist.";
               break;
            // NO_SUCH_PRIVILEGE means the named privilege does not exist. PRIVILEGE_NOT_HELD means
            // it exists but the client or account lacks it.
            case CCStatus.PRIVILEGE_NOT_HELD:
               msg = "A required privilege is not held by the client or account.";
               break;
            case CCStatus.NWXPLAT_RESOLVE_FAILED:
               msg = "The Novell eDirectory tree or server name could not be resolved or is invalid.";
               break;
            // NO_THREAD_FUNCTION is specific to starting a thread without a function to run.
            // NULL_FUNCTION_POINTER at the top of the switch covers a null function pointer in
            // general.
            case CCStatus.NO_THREAD_FUNCTION:
               msg = "A function pointer was not provided for the thread to execute.";
               break;
            case CCStatus.DS_LOCAL_ERROR:
               msg = "A local error occurred within the LDAP client.";
               break;
            case CCStatus.FS_ERROR_IS_A_LINK:
               msg = "Specified path or file is a link.";
               break;
            case CCStatus.FS_ERROR_DISK_FULL:
               msg = "The disk is full due to a lack of free disk space or a quota limitation.";
               break;
            case CCStatus.UNABLE_TO_RESOLVE_NAME:
               msg = "The specified name could not be resolved by the network client.";
               break;
            // BUSY's message tells the user to retry later. Nothing in this class retries; the
            // advice is only part of the returned text.
            case CCStatus.BUSY:
               msg = "The specified operation cannot be performed due to a busy state or condition.  Retry again later.";
               break;
            case CCStatus.LIBRARY_NOT_FOUND:
               msg = "The specified library could not be found for late-binding.";
               break;
            case CCStatus.NO_CONNECTION:
               msg = "There is no existing connection to a server or tree that can be used to service this request.";
               break;
            case CCStatus.INVALID_CONNECTION:
               msg = "The specified connection is not valid.";
               break;
            case CCStatus.DS_INVALID_CONTEXT:
               msg = "The Directory Services context is invalid.";
               break;
            // ACCVIO reports an access violation as a status, in the same way EXCEPTION at the top
            // reports an exception that was converted to an error.
            case CCStatus.ACCVIO:
               msg = "An access violation has occurred.";
               break;
            case CCStatus.FS_ERROR_VOLUME_ALREADY_EXISTS:
               msg = "Volume already exists.";
               break;
            case CCStatus.FS_ERROR_VOLUME_NOT_FOUND:
               msg = "Volume could not be found.";
               break;
            case CCStatus.FS_ERROR_INVALID_FILE_SIZE:
               msg = "The specified file size is not valid.";
               break;
            // ALREADY_CONNECTED and NOT_CONNECTED concern a connection to one specific resource.
            // NO_CONNECTION above concerns any usable connection to a server or tree.
            case CCStatus.ALREADY_CONNECTED:
               msg = "A connection already exists to the specified resource.";
               break;
            case CCStatus.NOT_CONNECTED:
               msg = "No connection currently exists to the specified resource.";
               break;
            case CCStatus.SECURITY_CONTEXT_MISMATCH:
               msg = "The specified security context is not the one that is currently in use.";
               break;
            case CCStatus.CLIENT_REQUEST_RESTRICTED:
               msg = "The client request is not allowed.";
               break;
            // DS_CONSTRAINT_VIOLATION is the directory-service counterpart of
            // DB_CONSTRAINT_VIOLATION in the database group. They are separate statuses with
            // separate texts.
            case CCStatus.DS_CONSTRAINT_VIOLATION:
               msg = "Directory Services refused to service the request due to a constrain violation.";
               break;
            // The text explains this failure as a mismatch between the source file count and the
            // number of files actually copied.
            case CCStatus.DIR_COPY_FILE_COUNTS_DONT_MATCH:
               msg = "The directory copy failed because the source file count does not match the number of files that were copied.";
               break;
            case CCStatus.SCHEDULED_REPORT_IN_PROGRESS:
               msg = "A scheduled report is currently in progress.";
               break;
            case CCStatus.DS_CLASS_ALREADY_EXISTS:
               msg = "The specified Directory Services class already exists.";
               break;
            case CCStatus.UNABLE_TO_DUPLICATE_SECURITY_CONTEXT:
               msg = "Unable to duplicate the security context.";
               break;
            case CCStatus.FS_ERROR_RELATIVE_PATH:
               msg = "Use of or component of relative path is invalid.";
               break;
            // The impersonation and UAC codes describe a security context that exists but cannot
            // be used as needed. It is not an impersonation context, has the wrong impersonation
            // level, or holds a UAC restricted token.
            case CCStatus.SECURITY_CONTEXT_NOT_IMPERSONATION_TYPE:
               msg = "The security context is not based on an impersonation context.";
               break;
            case CCStatus.SECURITY_CONTEXT_BAD_IMPERSONATION_LEVEL:
               msg = "The security context has an invalid impersonation level.";
               break;
            case CCStatus.SECURITY_CONTEXT_UAC_RESTRICTED:
               msg = "The security context contains a UAC restricted token.";
               break;
            case CCStatus.SECURITY_UAC_NOT_ALLOWED:
               msg = "UAC security restriction encountered.";
               break;
            case CCStatus.UNEXPECTED_NETWORK_ERROR:
               msg = "An unexpected network error has occurred.";
               break;
            case CCStatus.NETWORK_NAME_DELETED:
               msg = "The specified network has been deleted.";
               break;
            // By its text, FS_WARNING_PARTIAL_META_DATA_COPY is a warning rather than an error:
            // the copy ran, but some metadata was not carried over.
            case CCStatus.FS_WARNING_PARTIAL_META_DATA_COPY:
               msg = "Not all meta data was copied during a file system copy operation.";
               break;
            // FS_EOF reports a read past the end of a file, and FS_ERROR_EOL_IN_DATA reports an
            // end-of-line marker found inside data.
            case CCStatus.FS_EOF:
               msg = "Attempt to read past end of file occurred.";
               break;
            case CCStatus.FS_ERROR_EOL_IN_DATA:
               msg = "End-of-line marker found in data.";
               break;
            // The FSRM and quota codes concern directory quotas. FS_ERROR_FSRM_UNSPECIFIED covers
            // an error from the related COM interface that has no more specific status.
            case CCStatus.FS_ERROR_FSRM_UNSPECIFIED:
               msg = "Unspecified FSRM (File Services Resource Manager) error returned by associated COM interface.";
               break;
            case CCStatus.FS_ERROR_QUOTA_NOT_FOUND:
               msg = "A directory quota does not exist for the specified path.";
               break;
            case CCStatus.FS_ERROR_QUOTA_ALREADY_EXISTS:
               msg = "A directory quota already exists for the specified path.";
               break;
            case CCStatus.FS_ERROR_QUOTA_NOT_SUPPORTED:
               msg = "The server or volume does not support directory quotas.";
               break;
            case CCStatus.FS_ERROR_ROOT_PATH:
               msg = "Root of volume or share unexpectedly encountered.";
               break;
            case CCStatus.FS_ERROR_NOT_SAME_VOLUME:
               msg = "Incorrect use of file system operation spanning volumes or shares.";
               break;
            // COM_CLASS_NOT_REGISTERED, the two RPC codes and SERVICE_DISABLED each report a
            // system component that is missing or unavailable. The text does not name the
            // component.
            case CCStatus.COM_CLASS_NOT_REGISTERED:
               msg = "The specified COM class has not been registered on the system.";
               break;
            case CCStatus.RPC_SERVER_UNAVAILABLE:
               msg = "The RPC server is unavailable.";
               break;
            case CCStatus.RPC_CALL_FAILED:
               msg = "The specified RPC call failed.";
               break;
            case CCStatus.SERVICE_DISABLED:
               msg = "The specified service is currently disabled.";
               break;
            // FS_ERROR_IN_USE_OR_LOCKED joins two causes in one status, an entry in use and an
            // entry locked, so the text cannot say which applied.
            case CCStatus.FS_ERROR_IN_USE_OR_LOCKED:
               msg = "The specified file system entry is currently in use or locked.";
               break;
            case CCStatus.OPERATION_ABORTED:
               msg = "The specified operation was aborted.";
               break;
            case CCStatus.COM_SECURITY_CONFLICT:
               msg = "Current registered COM security settings conflict with settings required by this application.";
               break;
            case CCStatus.FS_ERROR_DIR_NOT_EMPTY:
               msg = "Specified directory is not currently empty.";
               break;
            case CCStatus.NO_COMPUTER_BROWSERS_AVAIALBLE:
               msg = "No NetBIOS name browsers available for specified domain or workgroup.";
               break;
            case CCStatus.FS_ERROR_ENCRYPTED_FILE:
               msg = "The specified operation cannot be performed on an encrypted file.";
               break;
            // These DS_ codes report breaches of the directory's schema and structure rules. They
            // cover a missing mandatory attribute, containment and naming rules, duplicate or
            // missing attribute values, partitions and replicas, and object classes that are
            // abstract or ambiguous.
            case CCStatus.DS_MANDATORY_ATTRIBUTE_MISSING:
               msg = "A mandatory attribute value was missing when creating an object.";
               break;
            case CCStatus.DS_CONTAINMENT_VIOLATION:
               msg = "The requested operation violates the Directory Services object containment rules.";
               break;
            case CCStatus.DS_ATTRIBUTE_VALUE_ALREADY_EXISTS:
               msg = "The specified attribute value already exists.";
               break;
            case CCStatus.DS_ATTRIBUTE_VALUE_NOT_FOUND:
               msg = "The specified attribute value was not found.";
               break;
            case CCStatus.DS_PARTITION_ALREADY_EXISTS:
               msg = "The specified Directory Services partition already exists.";
               break;
            case CCStatus.DS_PARTITION_NOT_FOUND:
               msg = "The specified Directory Services partition was not found.";
               break;
            case CCStatus.DS_REPLICA_ALREADY_EXISTS:
               msg = "The specified Directory Services partition replica already exists.";
               break;
            case CCStatus.DS_REPLICA_NOT_FOUND:
               msg = "The specified Directory Services partition replica was not found.";
               break;
            case CCStatus.DS_CLASS_IS_ABSTRACT:
               msg = "The specified object class is abstract or non-effective.";
               break;
            case CCStatus.DS_CLASS_HAS_AMBIGUOUS_NAMING:
               msg = "The specified object class has ambiguous naming.";
               break;
            case CCStatus.DS_CLASS_HAS_AMBIGUOUS_CONTAINMENT:
               msg = "The specified object class has ambiguous containment.";
               break;
            // These two messages embed a code name and number from the directory layer directly in
            // the literal. The text is fixed and does not change with errno.
            case CCStatus.DS_EDIR_SYSTEM:
               msg = "eDirectory NWDSCCODE: ERR_SYSTEM_ERROR [-319].";
               break;
            case CCStatus.DS_RESOLVE_SVC_PARTIAL:
               msg = "eDirectory NWDSCCODE: RESOLVE_SVC_PARTIAL [0x889a].";
               break;
            case CCStatus.FS_INVALID_DATA_STREAM:
               msg = "The specified data stream is invalid.";
               break;
            case CCStatus.DS_CANT_CONVERT_DATATYPE:
               msg = "The directory datatype cannot be converted to or from a native DS datatype.";
               break;
            case CCStatus.FS_INVALID_DATA_NAME_SPACE:
               msg = "The specified name space is invalid.";
               break;
            // The drive and mapped-path codes cover an invalid drive letter or mapped path, a
            // resource owned by a different network provider, and a drive letter already in use.
            case CCStatus.FS_INVALID_DRIVE_OR_MAPPED_PATH:
               msg = "The specified drive letter or mapped path is invalid.";
               break;
            case CCStatus.FS_FOREIGN_NETWORK_RESOURCE:
               msg = "The specified network resoruce or drive letter belongs to a different network provider.";
               break;
            case CCStatus.FS_INVALID_DRIVE_IN_USE:
               msg = "The specified drive letter is currently in use.";
               break;
            case CCStatus.DS_NAMING_VIOLATION:
               msg = "The requested operation violates the Directory Services object naming rules.";
               break;
            // The DFS codes cover four lookup results: no link covering the path, a link with no
            // targets, a link with more than one target, and a path under a legacy DFS share,
            // which is reported as not supported.
            case CCStatus.FS_NO_DFS_LINK_FOUND:
               msg = "The specified path is not located under any of the DFS links in the DFS root name space.";
               break;
            case CCStatus.FS_NO_DFS_LINK_TARGETS_FOUND:
               msg = "The specified DFS link has no target folders.";
               break;
            case CCStatus.FS_MULTIPLE_DFS_LINK_TARGETS_FOUND:
               msg = "The specified DFS link has multiple target folders.";
               break;
            case CCStatus.FS_LEGACY_DFS_SHARE:
               msg = "The specified path is located under a WinNT v4 legacy DFS share and is not supported.";
               break;
            // FS_NOT_A_FILE and FS_NOT_A_DIRECTORY are type checks on a path. FS_ERROR_NOT_A_LINK
            // and FS_ERROR_IS_A_LINK earlier do the same for links.
            case CCStatus.FS_NOT_A_FILE:
               msg = "The specified path is not a file.";
               break;
            case CCStatus.FS_NOT_A_DIRECTORY:
               msg = "The specified path is not a directory.";
               break;
            case CCStatus.FS_MIGRATION_NOT_SUPPORTED:
               msg = "The specified operation cannot be performed when migrating between different file system environments.";
               break;
            case CCStatus.NETWORK_NAME_NOT_FOUND:
               msg = "The specified network could not be resolved.";
               break;
            case CCStatus.NOT_MEMBER_OF_DOMAIN:
               msg = "The specified computer is not a member of the domain.";
               break;
            case CCStatus.FS_ERROR_DEADLOCK:
               msg = "The specified file system lock could not be obtained due to a deadlock.";
               break;
            // RANGE_LIMIT_EXCEEDED covers range, overflow and underflow in one status, so the text
            // cannot say which of them happened.
            case CCStatus.RANGE_LIMIT_EXCEEDED:
               msg = "A value exceeds the allowable range of values, or an overflow or underflow condition has occurred.";
               break;
            case CCStatus.INVALID_BUF_TOO_LARGE:
               msg = "Buffer has a value in it that is too large to be processed.";
               break;
            case CCStatus.FS_ERROR_EXTENDED_PATH_INFO_MISSING:
               msg = "Extended path information is missing for the specified network path.";
               break;
            // SHARE_OR_DFS_LOOP_DETECTED reports a cycle found while collecting share or DFS
            // namespace information. RECURSION_TOO_DEEP, earlier, reports recursion depth alone.
            case CCStatus.SHARE_OR_DFS_LOOP_DETECTED:
               msg = "A recursive loop was detected while obtaining SMB folder share or DFS namespace information.";
               break;
            case CCStatus.DS_CANNOT_REMOVE_PRIMARY_GROUP_MEMBER:
               msg = "The specified security principal may not be as a member of its primary group.";
               break;
            case CCStatus.DS_INAPPROPRIATE_MATCHING:
               msg = "The specified search filter contains an inappropriate matching expression.";
               break;
            // The policy codes come in two runs. First are checks on the policy, its type, paths,
            // path type, algorithm and rule. Then come codes for missing paths, conflicting paths,
            // failed lookups and applicability.
            case CCStatus.POLICY_INVALID:
               msg = "The policy is invalid.";
               break;
            case CCStatus.POLICY_INVALID_TYPE:
               msg = "The policy type is not valid.";
               break;
            case CCStatus.POLICY_INVALID_PATH:
               msg = "The policy path is not valid.";
               break;
            case CCStatus.POLICY_INVALID_PATH_TYPE:
               msg = "The policy path type is not valid.";
               break;
            case CCStatus.POLICY_INVALID_ALGORITHM:
               msg = "The specified policy algorithm is not valid.";
               break;
            case CCStatus.POLICY_INVALID_RULE:
               msg = "The specified policy rule is not valid.";
               break;
            case CCStatus.POLICY_NO_MORE_VALID_PATHS:
               msg = "No more valid paths are available for this policy.";
               break;
            case CCStatus.POLICY_NO_PATHS_DEFINED:
               msg = "No paths are defined for this policy.";
               break;
            case CCStatus.POLICY_PATHS_CONFLICT:
               msg = "One or more policy paths conflict with another policy path.";
               break;
            // POLICY_NOT_FOUND, POLICY_NOT_FOUND_IN_DATABASE and POLICY_NOT_FOUND_IN_CACHE are
            // three separate statuses. The text can name where a lookup failed only when the
            // specific status is the one reported.
            case CCStatus.POLICY_NOT_FOUND:
               msg = "The specified policy was not found.";
               break;
            case CCStatus.POLICY_NOT_FOUND_IN_DATABASE:
               msg = "The specified policy was not found in the database.";
               break;
            case CCStatus.POLICY_NOT_FOUND_IN_CACHE:
               msg = "The specified policy was not found in the policy cache.";
               break;
            case CCStatus.POLICY_NOT_ASSOCIATED:
               msg = "The policy is not associated with any objects.";
               break;
            case CCStatus.POLICY_NOT_APPLICABLE:
               msg = "The policy does not apply.";
               break;
            case CCStatus.POLICY_NONE_APPLICABLE:
               msg = "No policies apply.";
               break;
            case CCStatus.POLICY_IS_BLOCKING:
               msg = "The policy is a blocking policy.";
               break;
            case CCStatus.POLICY_NAME_ALREADY_EXISTS:
               msg = "The specified policy name already exists.";
               break;
            // The auxiliary policy codes compare auxiliary policies with each other: identical
            // policies, identical purposes, or a policy with no purpose. MANAGE_AUXILIARY_STORAGE
            // states that the auxiliary storage needs managing.
            case CCStatus.AUXILIARY_POLICIES_MATCH:
               msg = "The auxiliary policies are the same.";
               break;
            case CCStatus.AUXILIARY_POLICIES_PURPOSE_MATCH:
               msg = "The auxiliary policies' purposes are the same.";
               break;
            case CCStatus.AUXILIARY_POLICY_HAS_NO_PURPOSE:
               msg = "The auxiliary policy has no purpose.";
               break;
            case CCStatus.MANAGE_AUXILIARY_STORAGE:
               msg = "The auxiliary storage needs to be managed.";
               break;
            // Each storage operation on a policy has its own failure status: read, write, rename
            // and delete. An in-use policy and a cache that could not be loaded or built follow
            // them.
            case CCStatus.POLICY_READ_FAILED:
               msg = "The policy could not be read.";
               break;
            case CCStatus.POLICY_WRITE_FAILED:
               msg = "The policy could not be written.";
               break;
            case CCStatus.POLICY_RENAME_FAILED:
               msg = "The policy could not be renamed.";
               break;
            case CCStatus.POLICY_DELETE_FAILED:
               msg = "The policy could not be deleted.";
               break;
            case CCStatus.CC_STATUS_POLICY_IN_USE:
               msg = "The specified policy is currently in use.";
               break;
            case CCStatus.POLICY_CACHE_LOAD_FAILED:
               msg = "The policy cache could not be loaded or built.";
               break;
            // The database codes cover connection state, prepared statements and queries, locks at
            // database and table level, datatype, capacity, read-only access and unknown tables.
            // DB_UNKNOWN_ERROR covers a database error that maps to none of the others, which is
            // not the same as an unknown errno handled by default.
            case CCStatus.DB_CONNECTION_FAILED:
               msg = "The database connection failed.";
               break;
            case CCStatus.DB_NOT_CONNECTED:
               msg = "Database not connected.";
               break;
            case CCStatus.DB_INVALID_PREPARED_STATEMENT:
               msg = "The database prepared statement is invalid.";
               break;
            case CCStatus.DB_QUERY_FAILED:
               msg = "The database query failed.";
               break;
            case CCStatus.DB_CONSTRAINT_VIOLATION:
               msg = "The database query failed due to a constraint violation.";
               break;
            case CCStatus.DB_DATABASE_LOCKED:
               msg = "Database currently locked.";
               break;
            case CCStatus.DB_TABLE_LOCKED:
               msg = "Database table currently locked.";
               break;
            case CCStatus.DB_QUERY_SYNTAX_ERROR:
               msg = "Database query syntax error occurred.";
               break;
            case CCStatus.DB_DATATYPE_MISMATCH:
               msg = "Database datatype mismatch occurred.";
               break;
            case CCStatus.DB_DATABASE_FULL:
               msg = "Database currently full.";
               break;
            // DB_NO_MORE_ROWS marks the end of a result set. Its text says no more rows are
            // available, not that the query failed.
            case CCStatus.DB_NO_MORE_ROWS:
               msg = "No more rows available in database query.";
               break;
            case CCStatus.DB_TYPE_NOT_SUPPORTED:
               msg = "The database type is not supported.";
               break;
            case CCStatus.DB_READ_ONLY:
               msg = "The database transaction, table or field is read-only.";
               break;
            case CCStatus.DB_UNKNOWN_TABLE_NAME:
               msg = "Cannot find the specified database table name.";
               break;
            case CCStatus.DB_UNKNOWN_ERROR:
               msg = "Unknown database error returned.";
               break;
            // The agent codes cover delegation availability and state, communication with the
            // agent, and the state of a delegated task. AGENT_TASK_IN_PROGRESS and
            // AGENT_TASK_FINISHED describe progress rather than failure, so like OK they return
            // ordinary status sentences.
            case CCStatus.AGENT_NO_AGENT_TO_DELEGATE:
               msg = "No agent available for delegation.";
               break;
            case CCStatus.AGENT_UNABLE_TO_DELEGATE_TASK:
               msg = "Agent Manager error while delegating task.";
               break;
            case CCStatus.AGENT_DELEGATION_STOPPED:
               msg = "Agent Manager delegation currently stopped.";
               break;
            case CCStatus.AGENT_SERVER_UNAVAILABLE:
               msg = "Unable to communicate with the agent.";
               break;
            case CCStatus.AGENT_INVALID_REQUEST:
               msg = "Delegated request unknown or unsupported by the agent manager.";
               break;
            case CCStatus.AGENT_UNKNOWN_TASK:
               msg = "Task ID not recognized by the agent.";
               break;
            case CCStatus.AGENT_TASK_IN_PROGRESS:
               msg = "The agent is currently processing the task.";
               break;
            case CCStatus.AGENT_TASK_FINISHED:
               msg = "The agent has completed the task.";
               break;
            case CCStatus.AGENT_DELEGATION_IN_PROGRESS:
               msg = "Agent Manager task delegation currently in progress.";
               break;
            case CCStatus.AGENT_PROXY_IMPERSONATION_FAILED:
               msg = "The agent failed to impersonate specified account.";
               break;
            // AGENT_MAX_JOB_LIMIT_REACHED reports a capacity limit on the agent rather than a
            // fault in the request, much like TASK_TYPE_BUSY and BUSY.
            case CCStatus.AGENT_UNKNOWN_COOKIE:
               msg = "The specified cookie is not recognized by the Agent Manager.";
               break;
            case CCStatus.AGENT_MAX_JOB_LIMIT_REACHED:
               msg = "The agent is currently processing the maximum number of jobs.";
               break;
            case CCStatus.AGENT_NOT_MIGRATION_CAPABLE:
               msg = "The agent is not Cross-Empire Data Migration capable.";
               break;
            case CCStatus.EP_EVENT_NOT_ALLOWED:
               msg = "The event is not allowed to be in the Event Processor queue.";
               break;
            // EP_AMBIGUOUS_POLICY_EQUAL_WEIGHTS reports that no single effective policy could be
            // picked because several candidates had equal weight.
            case CCStatus.EP_AMBIGUOUS_POLICY_EQUAL_WEIGHTS:
               msg = "Unable to calculate effective policy due to multiple equally weighted candidates.";
               break;

            // The migration codes cover four cases: failed authentication as the migration proxy
            // account, a missing security transform, a source or target tree that does not match
            // the current identity map, and migration events still waiting in the event processor
            // queue.
            case CCStatus.CEDM_AUTHENTICATION_FAILED:
               msg = "Failed to authenticated as the Cross-Empire Data Migration proxy account.";
               break;
            case CCStatus.CEDM_MISSING_SECURITY_TRANSFORM:
               msg = "Cross-Empire Data Migration operation is missing the required security transform.";
               break;
            case CCStatus.CEDM_TREE_MISMATCH:
               msg = "The source or target tree for Cross-Empire Data Migration does not match the current Identity Map.";
               break;
            case CCStatus.CEDM_PENDING_EVENTS_EXIST:
               msg = "Cross-Empire Data Migration events are still in the Event Processor queue.";
               break;

            // The GSR codes report a record missing from the statistics database and a collector
            // that is already running.
            case CCStatus.GSR_RECORD_NOT_FOUND:
               msg = "The requested record could not be located in the Global Statistics Reporting database.";
               break;
            case CCStatus.GSR_COLLECTOR_RUNNING:
               msg = "The Global Statistics Reporting Collector is currently running.";
               break;

            // Any value with no label above ends here, including numbers that no CCStatus member
            // names. The number is quoted in decimal: if no member has the value 9999,
            // getErrorMessage(9999) returns Unknown error code '9999'. Reserved labels never reach
            // this branch, because they are listed explicitly above.
            default:
               msg = "Unknown error code '" + errno.ToString() + "'";
               break;
         }

         // Single exit point: every branch has set msg by now. The result is a fixed sentence, an
         // empty string for a reserved code, or the unknown-code sentence.
         return msg;
      }

      /// <summary>
      /// Lets callers that already hold a CCStatus use the same table. The value is cast to int
      /// here and back to CCStatus inside the int overload, so both overloads give the same result
      /// for the same value. A member with no case label still comes back as the unknown-code
      /// sentence with its number.
      /// </summary>
      public static string getErrorMessage( CCStatus status ) {
         return getErrorMessage( (int)status );
      }
	}
}
