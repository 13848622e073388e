[Option]
ICBody = Ny4P005J
Client = Quaneno
