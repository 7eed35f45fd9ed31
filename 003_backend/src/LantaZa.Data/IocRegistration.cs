/*
 * Holds one SimpleInjector container behind a process-wide singleton and maps every repository
 * interface to its implementation in that container. InitializeRegistrations must run before
 * GetInstance, because the container field stays null until the first initialization. All
 * repositories share one HttpHelper, registered as an instance and pointed at the service address
 * taken from an environment variable.
 */
using System;
using SimpleInjector;
using LantaZa.Data.Implementations;
using LantaZa.Data.Interfaces;

namespace LantaZa.Data
{
	public sealed class IocRegistration
	{
		private Container _container;

		private IocRegistration() { }

		/// <summary>
		/// The Nested class delays creating the singleton until Instance is first read, and the
		/// runtime's static initialization makes sure that creation happens only once.
		/// </summary>
		public static IocRegistration Instance { get { return Nested.Instance; } }

		public void InitializeRegistrations()
		{
			// Replacing the container means a repeated call starts from empty registrations
			// instead of registering again into a container that may already have resolved
			// services.
			ResetContainer();

			// The base address comes from LANTAZA_SERVICE_URL, falling back to a built-in address
			// when the variable is unset. The second argument is the service path.
			HttpHelper httpHelper = new HttpHelper(Environment.GetEnvironmentVariable("LANTAZA_SERVICE_URL") ?? "https://mobile2.portal.example", "api/PPService");
			_container.RegisterInstance<IHttpHelper>(httpHelper);			

			// Registered without a lifestyle, so SimpleInjector's default transient lifestyle
			// creates a new repository on each resolution, each receiving the shared helper
			// through its constructor.
			_container.Register<ILoginRepository, LoginRepository>();
			_container.Register<IHomeRepository, HomeRepository>();
			_container.Register<IUserRepository, UserRepository>();
			_container.Register<INotificationRepository, NotificationRepository>();
			_container.Register<IAccountRepository, AccountRepository>();
			_container.Register<IContactRepository, ContactRepository>();
			_container.Register<IProfileRepository, ProfileRepository>();
			_container.Register<IBankRepository, BankRepository>();
			_container.Register<IPaymentRepository, PaymentRepository>();
			_container.Register<ICardRepository, CardRepository>();
			_container.Register<ITransactionRepository, TransactionRepository>();
			_container.Register<IClaimRepository, ClaimRepository>();
			_container.Register<IContributionRepository, ContributionRepository>();
			_container.Register<IPBOnlineElectionRepository, PBOnlineElectionRepository>();
			_container.Register<IInvestmentRepository, InvestmentRepository>();
		}

		public TService GetInstance<TService>() where TService : class
		{
			// Throws a NullReferenceException if InitializeRegistrations has not run yet, because
			// _container is still null.
			return _container.GetInstance<TService>();
		}

		private class Nested
		{
			internal static readonly IocRegistration Instance = new IocRegistration();
		}

		private void ResetContainer()
		{
			try
			{
				// Disposal errors are swallowed, and the finally block always builds a fresh
				// container, so a failed dispose never leaves the old container in place.
				_container?.Dispose();
			}
			catch (Exception)
			{
			}
			finally
			{
				_container = new Container();
			}
		}
	}
}
