[Option]
ICBody = Nx13FM62A
Client = Quaneno
