/*
 * Holds the app's shared fixed values: login result codes, plan-type and investment-model names,
 * numeric limits, and the progress, error and alert texts for each screen, grouped by heading.
 * Nearly every member is a compile-time const. Its value is copied into each calling assembly when
 * that assembly is built, so changing one means rebuilding every project that reads it. The few
 * non-const members are static and are evaluated at runtime, once per process: the login-message
 * dictionary, the payment maximum, the minimum date and the token property. The dictionary ties
 * the status codes to the login message constants, so a code becomes its text with one lookup.
 */
using System;
using System.Collections.Generic;

namespace LantaZa.Business.AppConstants
{
    /// <summary>
    /// The class is not static and has an implicit public constructor, but every member is const or
    /// static, so members are read through the type name. Because the enclosing namespace is also
    /// named AppConstants, code inside a LantaZa.Business namespace may need the full name
    /// LantaZa.Business.AppConstants.AppConstants to reach the class rather than the namespace.
    /// </summary>
    public class AppConstants
    {
        /// <summary>
        /// A named zero; as a const int it is folded into callers at compile time and costs nothing
        /// at runtime.
        /// </summary>
        public const int DEFAULT_VALUE_ZERO = 0;
        /// <summary>
        /// Status codes are three-digit strings with leading zeros, so they match only as those
        /// exact strings: "001" equals SUCCESS_CODE, while "1" or the integer 1 does not.
        /// SUCCESS_CODE has no entry in loginStatusErrorMessages, so that map covers only the other
        /// outcomes.
        /// </summary>
        public const String SUCCESS_CODE = "001";
        public const String INACTIVE_CODE = "002";
        public const String LOCKED_CODE = "003";
        public const String INVALID_CREDENTIALS_CODE = "004";
        /// <summary>
        /// The "000" code maps in loginStatusErrorMessages to its own literal text, not to the
        /// no_execution constant further down. Editing no_execution therefore does not change the
        /// login message for this code.
        /// </summary>
        public const String NO_EXECUTION = "000";
        /// <summary>
        /// Plan types are compared as exact strings, and C# string equality is ordinal and
        /// case-sensitive by default, so "fsa" would not equal PLAN_TYPE_FSA.
        /// </summary>
        public const String PLAN_TYPE_FSA = "FSA";
        public const String PLAN_TYPE_LFSA = "LFSA";
        public const String PLAN_TYPE_HRA = "HRA";
        /// <summary>
        /// One key constant per platform; being const, the text is copied into every assembly that
        /// reads it when that assembly is built.
        /// </summary>
        public const String SECURESTORAGE_KEY_DROID = "XESS_Droid_Key_1qaz!QAZ";
        public const String SECURESTORAGE_KEY_IOS = "XESS_iOS_Key_2wsx@WSX";
        /// <summary>
        /// The model names include spaces and capitals, as in "Moderately Conservative", so a
        /// comparison must use the exact text. CUSTOM_MODEL stands apart from the five names that
        /// run from conservative to aggressive.
        /// </summary>
        public const String CUSTOM_MODEL = "Custom";
        public const String CONSERVATIVE_MODEL = "Conservative";
        public const String MODERATELY_CONSERVATIVE_MODEL = "Moderately Conservative";
        public const String BALANCED_MODEL = "Balanced";
        public const String MODERATELY_AGGRESSIVE_MODEL = "Moderately Aggressive";
        public const String AGGRESSIVE_MODEL = "Aggressive";
        /// <summary>
        /// A whole number of minutes; TimeSpan.FromMinutes turns it into 600 seconds or 600000
        /// milliseconds if a smaller unit is needed.
        /// </summary>
        public const int APPLICATION_TIMOUT_IN_MINUTES = 10;

        /// <summary>
        /// Maps each non-success login status code to its message: "002" to
        /// account_inactive_message, "003" to account_locked_message, "004" to
        /// invalid_credentials_message, and "000" to a literal. It can use constants declared
        /// further down because const values are fixed at compile time; a static readonly string
        /// declared later would still be null here, since static field initializers run in textual
        /// order. An indexer lookup of a code absent from the map, such as "001", throws
        /// KeyNotFoundException, while TryGetValue returns false. The field is public, static and
        /// not readonly, so any code can replace the map or add entries for the whole process.
        /// </summary>
        public static Dictionary<String, String> loginStatusErrorMessages = new Dictionary<string, string>() {
            { AppConstants.INACTIVE_CODE, AppConstants.account_inactive_message },
            { AppConstants.LOCKED_CODE, AppConstants.account_locked_message },
            { AppConstants.INVALID_CREDENTIALS_CODE, AppConstants.invalid_credentials_message },
            { AppConstants.NO_EXECUTION, "Please contact your administrator for assistance." }
        };

        /// <summary>
        /// Local constants
        /// </summary>
        //Get Settings
        public const String PROGRESS_DLG_GETSETTINGS = "Fetching Details..";
        /// <summary>
        /// Pairs with PROGRESS_DLG_GETSETTINGS above. Throughout the class, PROGRESS_DLG_ texts end
        /// in two dots and cover a wait, while ERROR_MSG_ texts are full sentences for the failure
        /// or empty result on the same screen.
        /// </summary>
        public const String ERROR_MSG_GETSETTINGS = "There was a problem fetching your user account details! Please try again later.";

        //Registration Page
        public const String PROGRESS_DLG_VERIFY_LOGIN_NAME = "Checking Login name availability..";
        public const String PROGRESS_DLG_GET_PARTICIPANT_NAME = "Fetching your details..";
        public const String PROGRESS_DLG_GET_EMPLOYER_DETAILS = "Fetching your Employer details..";
        public const String PROGRESS_DLG_GET_TPA_DETAILS = "Fetching your TPA details..";
        public const String ERROR_MSG_ENTER_ALL_DETAILS = "Please enter all the details.";
        /// <summary>
        /// ERROR_MSG_ENTER_REMINDER_EMAIL_ID and ERROR_MSG_ENTER_VALID_EMAIL_ID hold identical text
        /// but are separate constants, so editing one leaves the other as it was. The same holds
        /// for other repeated texts in this class.
        /// </summary>
        public const String ERROR_MSG_ENTER_REMINDER_EMAIL_ID = "Please enter a valid Email ID.";
        public const String ERROR_MSG_ENTER_VALID_EMAIL_ID = "Please enter a valid Email ID.";
        public const String ERROR_MSG_EMAIL_NOT_MATCHING = "Email addresses do not match!";
        public const String ERROR_MSG_ENTER_TPAID = "Please enter your TPA ID/URL.";
        public const String ERROR_MSG_ENTER_EMPLOYERID = "Please enter your Employer ID.";
        /// <summary>
        /// The eight-character minimum exists only in this wording; no numeric constant for it is
        /// declared here, so a change to the rule has to be matched in the text. For example, a
        /// 7-character ID falls short and an 8-character one meets it.
        /// </summary>
        public const String ERROR_MSG_LOGINID_VALIDATION = "Login ID must be at least 8 characters! Please enter a valid Login ID.";
        public const String ERROR_MSG_LOGINID_ALREADY_EXISTS = "Login ID already exists, please choose another ID.";
        public const String ERROR_MSG_INVALID_PARTICIPANT_ID = "Participant ID not found. Please contact your system administrator.";
        public const String ERROR_MSG_INVALID_EMPLOYER_ID = "Employer ID not found. Please contact your system administrator.";

        //detailed strings
        public const String registration_employer_desc_text = "Your Employer ID can be found in the Brightpath Welcome Letter/Email you received.";
        public const String enter_your_partcipant_code_text = "Enter your Participant ID:";
        public const String partcipant_code_summit_login_recived_text = "Your Participant ID can be found in the Brightpath Welcome Letter/Email you received.";
        public const String employer_code_empty_error_message = "Employer ID cannot be left blank.";
        public const String participant_code_empty_error_message = "Participant ID cannot be left blank.";
        public const String invalid_employer_participant_message = "ID not found. Please contact your system administrator.";
        public const String invalid_employer_id_message = "Employer ID not found. Please contact your system administrator.";
        public const String invalid_participant_id_message = "Participant ID not found. Please contact your system administrator.";
        public const String login_id_exist_text = "Login ID already exists, please choose another ID.";
        public const String login_id_available_text = "Login ID is available!";
        public const String enter_login_id_text = "Please enter a valid Login ID.";
        public const String enter_reminder_email_id_text = "Please enter a valid Email ID.";
        public const String enter_pass_phrase_text = "Please enter a pass phrase.";
        public const String security_question_same_text = "Security questions cannot be the same.";
        public const String special_character_notallowed_text = "Special characters are not allowed in the pass phrase.";
        public const String finish_text = "Finish";
        public const String registration_failed_title = "Registration Failed";
        public const String registration_failed_message = "Could not complete your registration. Please try again.";
        public const String registration_success_title = "Success";
        public const String registration_success_message = "Your registration is complete. Be sure to keep a record of your ID and Password.";

        //Registration Step 2 Page
        public const String PROGRESS_DLG_GET_SECURITY_QUESTIONS = "Fetching Security Questions..";
        /// <summary>
        /// Same text as security_question_same_text above, kept as a separate constant.
        /// </summary>
        public const String ERROR_MSG_SAME_SECURITY_QUESTION = "Security questions cannot be the same.";
        public const String ERROR_MSG_EMPTY_ANSWER = "Answer field cannot be empty.";
        public const String ERROR_MSG_NO_AUTH_IMAGE = "Please select and authentication image.";
        public const String ERROR_MSG_ENTER_PASSPHRASE = "Please enter a pass phrase.";
        public const String ERROR_MSG_NO_SPECIALCHARS_IN_PASSPHRASE = "Special characters are not allowed in the pass phrase.";
        /// <summary>
        /// The range exists only in this text: a 7-character password is below it, and a
        /// 26-character one is above it.
        /// </summary>
        public const String ERROR_MSG_PASSWORD_VALIDATION = "Password must be 8-25 characters long.";
        public const String ERROR_MSG_PASSWORD_MATCH_ERROR = "Both passwords must be the same.";

        //Registration Step 3 Page
        public const String PROGRESS_DLG_SAVE_REGISTRATION = "Registering your account..";
        /// <summary>
        /// Despite its ERROR_MSG_ prefix, this text reports success; it matches
        /// registration_success_message word for word.
        /// </summary>
        public const String ERROR_MSG_REGISTRATION_SUCCESS = "Your registration is complete. Be sure to keep a record of your ID and Password.";
        /// <summary>
        /// Same wording as registration_failed_message; the two are independent constants.
        /// </summary>
        public const String ERROR_MSG_REGISTRATION_FAILED = "Could not complete your registration. Please try again.";

        //Alert Page
        public const String PROGRESS_DLG_GET_ALERTS = "Fetching your alerts..";
        public const String ERROR_MSG_NO_ALERTS_TO_DISPLAY = "You have no alerts to display";
        public const String PROGRESS_DLG_ACKNOWLEDGE_ALERT = "Acknowledging this Alert..";
        public const String ERROR_MSG_ACKNOWLEDGING_ERROR = "There was a problem acknowledging this alert.";

        //Accounts Detail Page
        public const String PROGRESS_DLG_GET_ACCOUNTDETAILS = "Fetching details..";
        public const String ERROR_MSG_NO_ACCOUNTDETAIL = "No details for the selected benefit.";

        //Tax Statement Page
        public const String PROGRESS_DLG_GET_TAX_STMT_DETAILS = "Fetching Account Statement details..";
        /// <summary>
        /// The tax statement screen has separate wait texts for years, months, details and the
        /// download, but only ERROR_MSG_NO_STMT_DETAIL and ERROR_MSG_NO_YEAR as failure texts.
        /// </summary>
        public const String ERROR_MSG_NO_STMT_DETAIL = "No statement details available.";
        public const String PROGRESS_DLG_GET_TAX_STMT_YEARS = "Fetching Available Years..";
        public const String PROGRESS_DLG_GET_TAX_STMT_MONTHS = "Fetching Available Months..";
        public const String PROGRESS_DLG_DOWNLOADING_STATEMENT = "Getting your account statement..";
        public const String ERROR_MSG_NO_YEAR = "No details available.";

        //Coverage Detail Page
        public const String PROGRESS_DLG_GET_COVERAGEDETAILS = "Fetching your coverage details..";
        public const String PROGRESS_DLG_GET_PBEVENTDETAILS = "Fetching your coverage events notification details..";
        public const String ERROR_MSG_NO_COVERAGEDETAIL = "No details for the selected coverage.";
        public const String ERROR_MSG_NO_EVENTS = "No events for the selected coverage.";
        public const String PROGRESS_DLG_DOWNLOADING_PB_ATTACHMENT = "Getting attachment..";
        /// <summary>
        /// Pairs with PROGRESS_DLG_DOWNLOADING_PB_ATTACHMENT for the case where a coverage has
        /// nothing to download.
        /// </summary>
        public const String ERROR_MSG_NO_ATTACHMENTS = "No attachments available.";

        //Investment Details Page
        public const String PROGRESS_DLG_GET_INVSTDETAILS = "Fetching investment details..";
        public const String ERROR_MSG_NO_INVSTDETAIL = "No investment details for the selected benefit.";
        public const String PROGRESS_DLG_REBALANCE_DETAILS = "Fetching rebalance details..";
        /// <summary>
        /// Unlike the neighbouring ERROR_MSG_NO_ texts, which report an empty result, this wording
        /// reports a failed fetch.
        /// </summary>
        public const String ERROR_MSG_NO_REBALANCE_DETAILS = "Fetching rebalance details unsuccessful.";
        public const String PROGRESS_DLG_PENDING_INVESTMENT_TRANSACTIONS = "Fetching pending transaction details..";
        public const String ERROR_MSG_NO_PENDING_INVESTMENT_TRANSACTIONS = "No pending transaction details found.";
        public const String PROGRESS_DLG_DOWNLOADING_TRADE_HISTORY= "Fetching your trade history data..";
        public const String ERROR_MSG_NO_DETAIL = "No details to display for the selected benefit";
        public const String PROGRESS_DLG_SAVE_LIQUIDATION = "Submitting your Investment Order..";
        public const String ERROR_MSG_LIQUIDATION_NOT_SAVED = "Investment Order not Saved.";
        public const String PROGRESS_DLG_DOWNLOADING_CONFIRMATION = "Fetching pdf..";

        public const String PROGRESS_DLG_SAVE_INVSTDETAILS = "Saving investment details..";
        public const String ERROR_MSG_NOT_SUBMITTED_INVSTDETAIL = "Investment details not submitted!";
        public const String ERROR_MSG_NO_FUNDDETAIL = "Fund details not available!";
        /// <summary>
        /// The text requires the allocation percentages to add up to exactly 100. For example, 60 +
        /// 30 + 10 meets it, while 60 + 30 totals 90 and does not.
        /// </summary>
        public const String ERROR_MSG_TOTAL_PERCENT_INVALID = "Total Percentage should be equal to 100.";

        //TPA CONTACT INFO
        public const String PROGRESS_DLG_GET_TPACONTACTDETAILS = "Fetching your TPA contact details..";
        public const String ERROR_MSG_NO_CONTACT_DETAILS = "No details to display.";

        //CONTRIBUTION
        public const String PROGRESS_DLG_GET_CONT_PLANS = "Fetching your Plan details..";
        public const String ERROR_MSG_NO_CONT_PLAN_DETAILS = "No details to display.";
        public const String ERROR_MSG_NO_CONT_PLANS = "You have no plans to make a contribution.";
        public const String ALERT_DEPOSIT_SUCCESS_TITLE = "Deposit Submitted";
        public const String ALERT_DEPOSIT_FAILED_TITLE = "Request Failed";
        public const String ALERT_DEPOSIT_SUCCESS_MSG = "Deposit request submitted Successfully!";
        /// <summary>
        /// The stated format allows at most six whole digits and two decimals, so the largest
        /// amount it describes is 999999.99. Values such as 1234567 or 12.345 fall outside it.
        /// </summary>
        public const String ALERT_AMOUNT_INVALID_MSG = "Please enter a valid amount. You can enter up to 6 digits and 2 decimals. E.g. 123456.00";
        public const String ALERT_AMOUNT_INVALID_TITLE = "Invalid Amount";

        //PRIVACY POLICY
        public const String PROGRESS_DLG_GET_PRIVACY_POLICY = "Fetching privacy policy..";
        public const String ERROR_MSG_PRIVACY_POLICY = "There was a problem fetching Privacy Policy. Please try again later.";

        //SnapClaim
        public const String ERROR_MSG_NO_EXPENSE_TO_DISPLAY = "You have no expenses to display.";

        //EXPENSE
        public const String PROGRESS_DLG_GET_EXPENSES = "Fetching your expense details..";

        //SCHEDULED PAYMENT & RECURRING PAYMENT LIST
        public const String ERROR_MSG_NO_PLANS_TO_DISPLAY = "You have no plans available.";

        //PBPaymentBreakdown
        public const String PROGRESS_DLG_GET_PB_PAYMENT_BREAKDOWN = "Fetching your payment breakdown details..";

        #region FIELD VALIDATION

        // ALL MESSAGES
        public const String network_unavailable_string = "Please check your internet connection.";

        /// <summary>
        /// Like claim_submission_failed_draft, this text tells the user the claim was kept as a
        /// draft; claim_submission_failed is the variant without that statement.
        /// </summary>
        public const String server_unavailable_string = "We are unable to establish a connection with the server. We have saved your claim as a draft. Please try again later.";

        public const String unfinished_claim_string = "You have an unfinished draft claim. Do you want to proceed with this claim?";

        /// <summary>
        /// Two draft prompts: unfinished_claim_string for a plain draft, and this one for a draft
        /// whose images were already uploaded.
        /// </summary>
        public const String unfinished_claim_with_already_uploaded_images_string = "You have an unfinished draft claim for which you have already uploaded some images. Do you want to proceed with submitting this claim? ";

        public const String claim_submission_failed_draft = "There was a problem submitting your claim. We have saved your claim as a draft. Please try again later.";

        public const String claim_submission_failed = "There was a problem submitting your claim. Please try again later.";

        public const String claim_submission_success = "Claim submitted successfully.";

        public const String claimsvault_add_claim_failed = "There was a problem adding your claim to vault. Please try again later.";

        public const String claimsvault_add_claim_success = "Claim added to vault successfully.";

        public const String alert_forget_password_message = "Enter Email/User ID";

        public const String alert_forget_password_mail_sent = "Email Sent";
        public const String alert_forget_password_mail_sent_message = "A temporary password has been sent to the email address supplied.";

        // LOGIN PAGE

        public const String login_empty_error_message = "Please enter username and password";

        public const String tpa_not_active_error_message = "TPA is not active. Please check your TPA ID/TPA URL.";

        /// <summary>
        /// Together with invalid_credentials_message and account_inactive_message, this is a value
        /// in loginStatusErrorMessages (for code "003"). Editing it changes what that lookup
        /// returns.
        /// </summary>
        public const String account_locked_message = "Your account is locked, please contact your system administrator.";

        public const String invalid_credentials_message = "Invalid credentials, please try again.";

        /// <summary>
        /// Not referenced by loginStatusErrorMessages. The "000" entry there uses its own literal,
        /// which begins with "Please", so the two texts can differ.
        /// </summary>
        public const String no_execution = "Contact your system administrator for assistance.";

        public const String account_inactive_message = "Your account is inactive, please contact your system administrator.";

        public const String generic_error_message = "There is something wrong with your application, please contact your administrator.";

        /// <summary>
        /// network_error_message, weak_network_text and network_unavailable_string are three
        /// separate connectivity texts with different wording.
        /// </summary>
        public const String network_error_message = "There is something wrong with your network connectivity, please check your connection.";

        public const String tpa_domain_empty_error_message = "Please enter your TPA ID/TPA URL.";

        public const String weak_network_text = "Network is weak, please check your network.";

        public const String invalid_tpdId_error = "Invalid TPA ID! Please check your TPA ID/URL.";

        public const String tpa_no_access_error = "Your TPA does not have access to Mobile Feature, please contact your administrator";

        public const String enter_password_string = "Please enter password";

        public const String grant_storage_permission_message = "Storage permission was not granted. Storage access is required to download your account statement pdf files. Please allow access to external storage to proceed.";

        public const String saved_string = "Saved Successfully!";

        // FORGOT PASSWORD PAGE

        public const String wrong_answer_message = "Wrong answer, please try again.";

        public const String password_do_not_message = "New password and your confirmation password do not match, please try again.";

        public const String password_changed_message = "Password changed successfully";

        public const String unable_password_reset_message = "Unable to reset password, please try again.";

        // SNAPCLAIM PAGE

        public const String image_not_found_message = "Image not found";

        /// <summary>
        /// Upper- and lower-case pairs such as FILE_NOT_FOUND_MESSAGE and image_not_found_message
        /// hold separate texts for files and for images.
        /// </summary>
        public const String FILE_NOT_FOUND_MESSAGE = "File not found";

        public const String image_not_selected_message = "Image not selected";

        public const String FILE_NOT_SELECTED_MESSAGE = "File not selected.";

        public const String SELECT_A_PDF_MESSAGE = "File not selected. Please choose a pdf file!";

        public const String DUPLICATE_FILE_FOUND_MESSAGE = "Duplicate file(s) found were not added.";

        /// <summary>
        /// The 25MB limit appears only in this text. If MB is taken as 1024 × 1024 bytes, that is
        /// 26214400 bytes; as 1000000 bytes, it is 25000000.
        /// </summary>
        public const String LARGE_FILE_FOUND_MESSAGE = "One or more file(s) that you selected exceeded the maximum size limit of 25MB. Those file(s) were not added.";

        /// <summary>
        /// The wording caps a claim at 30 attachments, so a thirty-first file is over the stated
        /// limit.
        /// </summary>
        public const String NUMBER_OF_IMAGES_EXCEEDED_MESSAGE = "You have exceeded the maximum number of files/images that can be attached to a claim. You can select up to 30 files.";

        public const String duplicate_image_found_message = "Duplicate image files found were not added.";

        public const String select_image_message = "Select image";

        public const String uploaded_message = "Uploaded!";

        public const String not_uploaded_message = "Not uploaded!";

        // Forget Password Page
        public const String empty_field_message = "Enter existing Email/User ID";

        public const String forgotpwd_empty_field_message = "Enter your TPA ID/URL and your Email/Username.";

        public const String phone_number_valid_text = "Please enter a valid number.";

        public const String email_address_valid_text = "Please enter a valid email address.";

        public const String email_address_not_matching = "Email addresses do not match!";

        // TOUCH ID

        public const String enable_touch_id_from_login = "Please enable Touch ID from the Login Screen.";

        /// <summary>
        /// Title text; enable_touch_id_from_login above is the matching message body.
        /// </summary>
        public const String enable_touch_id_from_login_title = "No Saved Credentials";

        //USER PROFILE PAGE

        public const String cannot_edit_profile_text = "You do not have permissions to edit your Profile. Please contact your administrator.";

        public const String cannot_edit_profile_name_text = "You do not have permissions to edit your Profile Name. Please contact your administrator.";

        public const String first_name_validation_text = "Please enter your First Name.";

        public const String last_name_validation_text = "Please enter your Last Name.";

        public const String address_validation_text = "Address Line 1 cannot be empty.";

        public const String zipcode_validation_text = "Please enter a valid Zip Code.";

        public const String cityname_validation_text = "Please enter the city name.";

        public const String save_success_text = "Profile details saved successfully.";

        public const String empty_answer_field_message = "Answer field cannot be empty.";

        public const String invalid_user_or_emailId_message = "User ID or email address does not exist.";

        public const String invalid_tpa_or_emailId_message = "TPA ID or Username/Email does not exist.";

        public const String select_plan_alert_text = "Please select a plan.";

        /// <summary>
        /// Same wording as ERROR_MSG_NO_AUTH_IMAGE; the two are separate constants.
        /// </summary>
        public const String auth_image_not_selected = "Please select and authentication image.";

        public const String exit_app_message = "Do you want to exit?";

        public const String start_date_alert_text = "Please select a start date.";

        public const String start_end_date_alert_text = "Please select a start date and end date.";

        public const String end_date_alert_text = "Please select an end date.";

        /// <summary>
        /// Under this wording only a start after the end is refused; equal start and end dates are
        /// allowed. STARTDATE_AFTER_ENDDATE_ERROR states the same rule in other words.
        /// </summary>
        public const String start_end_alert_text = "The start date cannot be greater than the end date. ";

        public const String amount_alert_text = "Please enter an Amount.";

        public const String provider_merchant_alert_text = "Please enter a Provider/Merchant.";

        public const String description_service_alert_text = "Please enter a Description of Service.";

        public const String term_and_condition_alert_text = "Please acknowledge the Terms & Conditions.";

        public const String reimbursement_method_selection = "Please select a Reimbursement Method.";

        public const String addrecipt__eob_image_not_found = "Please include a receipt for your claim.";

        public const String service_category_code_not_selected = "Please select a Service Category and Service Code for your claim.";

        public const String select_withdrawal_plan_text = "Please select a plan for Withdrawal.";

        public const String invalid_amount_text = "Please enter a valid amount.";

        public const String insufficient_balance_amount_text = "You do not have sufficient balance to make this Withdrawal.";

        public const String select_disbursement_method_text = "Please select a Distribution Method.";

        public const String disclaimer_condition_alert_text = "Please select Non-Qualified Disclaimer.";

        /// <summary>
        /// The text ends with "$" so a figure can follow. For example, appending
        /// ACI_SPEEDPAY_MAX_PAYMENT_AMOUNT, whose decimal 2912M formats as "2912", gives "...cannot
        /// exceed $2912".
        /// </summary>
        public const String max_amount_exceeded_error_text = "The maximum payment amount cannot exceed $";

        public const String security_question_answer_text = "Enter the Security Question's Answer";

        /// <summary>
        /// The PIN is exactly four digits: "123" and "12345" both fall outside the wording.
        /// </summary>
        public const String four_digit_pin_text = "Please enter a 4-digit PIN.";

        public const String re_enter_pin_text = "Re - enter the PIN.";

        /// <summary>
        /// Paired with re_enter_pin_text: the second entry must equal the first, or this text
        /// applies.
        /// </summary>
        public const String not_matched_pin_text = "The entered PINs do not match, please re-enter the PIN.";

        public const String wrong_answer_text = "You have entered a wrong answer.";

        public const String pin_saved_successfully_text = "PIN saved successfully.";

        public const String restricted_text = "The PIN you have entered is restricted, please try another PIN.";

        public const String pin_timeout_text = "PIN could not be saved due to time out.";

        public const String pin_save_failed_text = "PIN saving failed.";

        public const String card_report_save_failed = "Card status saving failed.";

        public const String checkbox_validation_message = "Please check the Authorization checkbox before submitting the payment request.";

        public const String version_update_alert_title = "Update required";

        public const String version_update_alert_text = "Your current app version is obsolete. Please update to the latest version.";

        public const String fetching_receipts_failed = "Could not complete fetching the claim receipts. Please try again.";

        /// <summary>
        /// The text ends with "up to " so an amount can be appended after it.
        /// </summary>
        public const String ERROR_MSG_INVALID_CASH = "Please enter a valid cash value to invest. You can invest up to ";

        public const String ERROR_MAXIMUM_CASH_INVESTED = "You have exceeded the maximum allowed investment amount for this year.";

        /// <summary>
        /// Both ends are included: 0 and 100 meet the wording, while -1 and 100.5 do not.
        /// </summary>
        public const String ERROR_MSG_INVALID_CONTRIBUTION = "Contribution percentage should be between 0 and 100 (including 0 & 100). Please enter a valid contribution percentage.";

        public const String ERROR_MSG_NO_CHANGE = "Please make any change in the investment details to save the changes.";

        //Bank Account Form
        public const int ACCOUNT_NUMBER_MIN_LENGTH = 4;

        /// <summary>
        /// Account numbers are bounded by length, with ACCOUNT_NUMBER_MIN_LENGTH as the lower end
        /// and this as the upper end. A 3-digit number is below the minimum, and an 18-digit one is
        /// above the maximum.
        /// </summary>
        public const int ACCOUNT_NUMBER_MAX_LENGTH = 17;

        /// <summary>
        /// A single fixed length rather than a range, so 8 or 10 digits both differ from it.
        /// </summary>
        public const int ROUTING_NUMBER_LENGTH = 9;

        public const String PAYMENT_FAILED_ALERT_TEXT = "There was a problem submitting your payment request. Please try again later.";

        #endregion FIELD VALIDATION

        /// <summary>
        /// A static readonly field, not a const, so callers read the value from this class at
        /// runtime and a change takes effect without recompiling them. The decimal type keeps money
        /// amounts exact, so 2912.01M compares as greater than this value, while 2912.00M compares
        /// as equal.
        /// </summary>
        public static readonly decimal ACI_SPEEDPAY_MAX_PAYMENT_AMOUNT = 2912M;

        /// <summary>
        /// Created once at runtime, with no DateTimeKind given, so its Kind is Unspecified.
        /// DateTime is an immutable value type, so each read hands out a copy that cannot alter
        /// this field.
        /// </summary>
        public static readonly DateTime sqlMinDateTime = new DateTime(1753, 1, 1, 0, 0, 0);

        public const String consent_checkbox_validation_message = "Please read this form carefully and check the consent checkbox before proceeding.";

        public const String COVERAGE_ELECTION_STEP2_NO_COVERAGES_SELECTED = "Please select a coverage from the list to proceed.";

        public const String PROGRESS_DLG_REBALANCE_INVESTMENT = "Rebalancing the investment model..";

        /// <summary>
        /// Pairs with PROGRESS_DLG_REBALANCE_INVESTMENT; the cancel flow has its own wait, failure
        /// and success texts below.
        /// </summary>
        public const String ERROR_MSG_REBALANCE_REQUEST_NOT_SUBMITTED = "Rebalance request not submitted!";

        public const String PROGRESS_DLG_CANCEL_REBALANCE_INVESTMENT_REQUEST = "Cancelling the rebalance investment model request..";

        public const String PROGRESS_DLG_DELETE_INVESTMENT_TRANSACTION = "Cancelling the transaction..";

        public const String ERROR_MSG_CANCEL_REBALANCE_REQUEST_NOT_SUBMITTED = "Cancel rebalance request not submitted!";

        public const String ERROR_MSG_DELETE_INVESTMENT_TRANSACTION_REQUEST_NOT_SUBMITTED = "Cancellation request of transaction not submitted!";

        public const String CANCEL_REBALANCE_REQUEST_SUCCESSFUL = "Rebalance investment model request cancelled.";

        public const String DELETE_INVESTMENT_TRANSACTION_SUCCESSFUL = "Transaction cancelled.";

        public const String ERROR_MSG_FSA_STORE_NO_EMAIL = "To sign in to FSAStore, you must provide an email address. Please update your email address.";

        /// <summary>
        /// A short label-style text, unlike ERROR_MSG_FSA_STORE_NO_EMAIL, which is a full sentence.
        /// </summary>
        public const String RESPONSE_ERROR_MSG_FSA_STORE_URL = "Email Address Required";

        /// <summary>
        /// The wording requires a market value strictly greater than zero, so a fund at exactly 0
        /// is refused.
        /// </summary>
        public const String TRANSFER_SELECTED_FUND_MARKETVALUE_ZERO_ERROR = "Please select a fund with Market Value greater than zero to continue.";

        public const String TRANSFER_NO_SELECTED_FUND_ERROR = "Please select a fund to continue.";

        public const String STARTDATE_AND_ENDDATE_NOT_PICKED_ERROR = "Please pick a start date and end date.";

        public const String STARTDATE_AFTER_ENDDATE_ERROR = "Start Date cannot fall after End Date.";

        public const String NO_SUPPORTED_APPS_TITLE = "No supported apps found!";

        /// <summary>
        /// Paired with NO_SUPPORTED_APPS_TITLE; unlike most texts here, it is the body of a
        /// two-part alert.
        /// </summary>
        public const String NO_SUPPORTED_APPS_MESSAGE = "Your device does not have a supported app to open the pdf file. Your account statement pdf file has been downloaded to your device's Downloads folder. Please install a pdf viewer app to view this file.";

        public const String ERROR_MSG_NO_LQD_CONF_NO_PDF = "Unalbe to download pdf!";

        /// <summary>
        /// The only settable member: a static auto-property with no initializer, so it is null
        /// until some code assigns it. The value is shared by every reader for the life of the
        /// process.
        /// </summary>
        public static String FIREBASE_TOKEN_KEY { get; set; }
    }
} 
